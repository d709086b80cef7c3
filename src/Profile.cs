/*
 * Adds amounts to integer balances in PlayerPrefs, one key per currency or material; gold and gems
 * are written to disk only when save is true, and materials never are.
 */
using UnityEngine;

/// <summary>
/// The player's wallet, kept in PlayerPrefs.
/// </summary>
public static class Profile
{
	public static void AddGold(int amount, bool save)
	{
		Add("Profile.gold", amount, save);
	}

	public static void AddGem(int amount, bool save)
	{
		Add("Profile.gem", amount, save);
	}

	public static void AddMaterial(ItemForgeCost.UPGRADE_MATERIAL material, int amount)
	{
		// The key carries the enum value's name, as in Profile.material.Red.
		Add("Profile.material." + material, amount, false);
	}

	static void Add(string key, int amount, bool save)
	{
		PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key) + amount);
		if (save) PlayerPrefs.Save();
	}
}
