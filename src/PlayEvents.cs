using UnityEngine;

public enum ITEMEVENTDATA { SKILLS }

/// <summary>
/// Counts what the player does with items, kept in PlayerPrefs by event, item index and sub index.
/// </summary>
public static class PlayEvents
{
	public static void IncrementItemEvent(int eventType, int itemIndex, int subIndex, int amount)
	{
		string key = "PlayEvents." + eventType + "." + itemIndex + "." + subIndex;
		PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key) + amount);
	}
}
