// Stand-in for the Unity engine (UnityEngine): colliders as spheres around their object, and the
// components the skills play (Animation, ParticleSystem, AudioSource).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		internal virtual float Radius { get { return 0; } }
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		internal override float Radius { get { return radius; } }
	}

	public class CharacterController : Collider { }

	public static class Physics
	{
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			return Live().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0
				&& Vector3.Distance(position, c.transform.position) <= radius + c.Radius).ToArray();
		}

		internal static IEnumerable<Collider> Live()
		{
			return GameObject.live.Where(go => go.activeSelf).SelectMany(go => go.components.OfType<Collider>()).Where(c => c.enabled);
		}

		/* Two colliders touch when the distance between their objects is at most the sum of their radii */
		internal static bool Touches(Collider a, Collider b)
		{
			return Vector3.Distance(a.transform.position, b.transform.position) <= a.Radius + b.Radius;
		}
	}

	public class Animation : Behaviour
	{
		private readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		public AnimationState this[string name]
		{
			get
			{
				if (!states.TryGetValue(name, out AnimationState state)) states[name] = state = new AnimationState();
				return state;
			}
		}
	}

	public class AnimationState
	{
		public float length;
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class AudioSource : Behaviour
	{
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}
}
