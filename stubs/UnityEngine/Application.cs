// Stand-in for the Unity engine (UnityEngine): Application, PlayerPrefs and Debug.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum RuntimePlatform { Android, IPhonePlayer, OSXPlayer, TizenPlayer, WP8Player, LinuxPlayer }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		/* Levels are numbered in the order they are first loaded: there are no build settings here */
		private static readonly List<string> levels = new List<string>();
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static bool isEditor { get { return false; } }
		public static string loadedLevelName { get; private set; } = string.Empty;

		/// <summary>
		/// Unity loads the level at the frame's end and destroys objects not kept across loads;
		/// this stub destroys nothing and sends OnLevelWasLoaded to active objects at once.
		/// </summary>
		public static void LoadLevel(string name)
		{
			loadedLevelName = name;
			if (!levels.Contains(name)) levels.Add(name);
			foreach (GameObject go in GameObject.live.ToArray())
				if (go.activeSelf) Messages.Send(go, "OnLevelWasLoaded", levels.IndexOf(name));
		}
	}

	/* Kept in PlayerPrefs.txt beside the binaries */
	public static class PlayerPrefs
	{
		private static readonly string path = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
		private static Dictionary<string, int> values;

		private static Dictionary<string, int> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, int>();
				if (File.Exists(path))
					foreach (string line in File.ReadAllLines(path))
					{
						int tab = line.LastIndexOf('\t');
						values[line.Substring(0, tab)] = int.Parse(line.Substring(tab + 1));
					}
				return values;
			}
		}

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Values.TryGetValue(key, out int value) ? value : defaultValue; }
		public static void SetInt(string key, int value) { Values[key] = value; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); }
		public static void DeleteAll() { Values.Clear(); }
		/// <summary>
		/// Unity also writes PlayerPrefs on quit; here only Save writes the file.
		/// </summary>
		public static void Save() { File.WriteAllLines(path, Values.Select(p => p.Key + "\t" + p.Value)); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		public static void LogError(object message, Object context) { LogError(message); }
	}
}
