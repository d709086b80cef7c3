/// <summary>
/// Only scopes the UPGRADE_MATERIAL enum; Profile.AddMaterial puts a value's name into its
/// PlayerPrefs key.
/// </summary>
public class ItemForgeCost
{
	public enum UPGRADE_MATERIAL { Red, Green, Blue }
}
