// Stand-in for NGUI (the UI plugin): the button and sprite fields the scripts set, and Localization reading
// Resources/Localization.txt beside the binaries (first line KEY,English, then KEY,text).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public bool isEnabled = true;
}

public class UISprite : MonoBehaviour
{
	public string spriteName;
}

public static class Localization
{
	private static Dictionary<string, string> texts;

	public static string Get(string key)
	{
		if (texts == null)
		{
			texts = new Dictionary<string, string>();
			foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "Localization.txt")).Skip(1))
			{
				int comma = line.IndexOf(',');
				if (comma > 0) texts[line.Substring(0, comma)] = line.Substring(comma + 1);
			}
		}
		return texts.TryGetValue(key, out string text) ? text : key;
	}
}
