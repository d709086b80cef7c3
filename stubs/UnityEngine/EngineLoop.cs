// Stand-in for the Unity engine (UnityEngine): the frame loop, messages, coroutines and trigger contacts.
// EngineLoop is the stand-in's own: Unity runs its frames itself and has no call for them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineLoop
	{
		private sealed class Routine
		{
			internal MonoBehaviour owner;
			internal IEnumerator body;
			internal float resumeAt;
			internal int frame;
		}

		private static readonly List<Routine> routines = new List<Routine>();
		private static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		private static int frame;

		public static void Tick(float deltaTime)
		{
			frame++;
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			foreach (MonoBehaviour b in Running())
				if (!b.started && Runs(b)) { b.started = true; Messages.Send(b, "Start", null); }
			foreach (MonoBehaviour b in Running()) if (Runs(b)) Messages.Send(b, "Update", null);
			foreach (Routine r in routines.ToArray())
			{
				if (!routines.Contains(r) || r.frame == frame || Time.time < r.resumeAt) continue;
				if (!r.owner || !r.owner.gameObject.activeSelf || !Step(r)) routines.Remove(r);
			}
			// Unity sends OnTriggerEnter in its physics step before Update and needs a trigger
			// collider and a Rigidbody; this stub checks contacts once per Tick, after Update and
			// coroutines, with neither.
			Touch();
			foreach (MonoBehaviour b in Running()) if (Runs(b)) Messages.Send(b, "LateUpdate", null);
		}

		private static MonoBehaviour[] Running()
		{
			return GameObject.live.SelectMany(go => go.components.OfType<MonoBehaviour>()).ToArray();
		}

		private static bool Runs(MonoBehaviour b) { return b && b.enabled && b.gameObject.activeSelf; }

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
		{
			Routine r = new Routine { owner = owner, body = body };
			if (Step(r)) routines.Add(r);
		}

		internal static void StopCoroutines(GameObject go) { routines.RemoveAll(r => r.owner.gameObject == go); }

		/* Runs the routine up to its next yield; false once it has ended */
		private static bool Step(Routine r)
		{
			r.frame = frame;
			if (!r.body.MoveNext()) return false;
			WaitForSeconds wait = r.body.Current as WaitForSeconds;
			// Any yield other than WaitForSeconds, such as a nested coroutine or
			// WaitForEndOfFrame, waits just one frame here, unlike Unity.
			r.resumeAt = Time.time + (wait != null ? wait.seconds : 0);
			return true;
		}

		/* Sends OnTriggerEnter to both objects when two enabled colliders start touching */
		private static void Touch()
		{
			Collider[] colliders = Physics.Live().ToArray();
			touching.RemoveWhere(p => !colliders.Contains(p.Item1) || !colliders.Contains(p.Item2) || !Physics.Touches(p.Item1, p.Item2));
			for (int i = 0; i < colliders.Length; i++)
				for (int j = i + 1; j < colliders.Length; j++)
				{
					Collider a = colliders[i], b = colliders[j];
					if (a.gameObject == b.gameObject || !Physics.Touches(a, b) || !touching.Add((a, b))) continue;
					Messages.Send(a.gameObject, "OnTriggerEnter", b);
					Messages.Send(b.gameObject, "OnTriggerEnter", a);
				}
		}
	}

	/* Unity's message dispatch: the instance method of that name, public or not, on the class or a base class */
	internal static class Messages
	{
		private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		internal static MethodInfo Find(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
			return methods[(type, name)] = found;
		}

		internal static bool Send(Component c, string name, object value)
		{
			MethodInfo method = Find(c.GetType(), name);
			if (method == null) return false;
			object[] args = method.GetParameters().Length == 0 ? null : new[] { value };
			method.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null);
			return true;
		}

		internal static bool Send(GameObject go, string name, object value)
		{
			bool received = false;
			foreach (Component c in go.components.ToArray()) received |= Send(c, name, value);
			return received;
		}

		internal static void Wake(Component c)
		{
			if (c.awoken) return;
			c.awoken = true;
			Send(c, "Awake", null);
		}
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
	}
}
