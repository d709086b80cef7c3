using System.Collections.Generic;

/// <summary>
/// Game settings and data tables. The achievement tables hold one entry per key of
/// AchievementsManager.Initialize, in that order.
/// </summary>
public static class Constants
{
	public const bool ACHIEVEMENT_DEBUG = false;
	public const bool CHALLENGE_DEBUG = false;

	public const string ACHIEVEMENTS_KEY_TAG = "Achievement.";
	/* Steps 0 to 9, ten in all; step 10 means the achievement is maxed out */
	public const int ACHIEVEMENTS_MAX_STEP = 9;

	public const int MAX_ITEM_LEVEL = 5;
	public const int MAX_EQUIPPABLE_SKILLS = 3;

	public static readonly string[] ITEM_IDS = {
		"SKILL_FIREBALL", "SKILL_EARTHQUAKE", "SKILL_THUNDERSTORM", "SKILL_RAGE",
		"POTION_HP", "POTION_MANA", "SCROLL_RUNE", "UPGRADE_STONE"
	};

	/* Each key's first target, multiplied by the scale for its ten steps */
	private static readonly int[] ACHIEVEMENT_FIRST_TARGET = { 10, 100, 100, 1, 1, 1, 1, 1, 3 };
	private static readonly int[] ACHIEVEMENT_STEP_SCALE = { 1, 2, 5, 10, 20, 50, 100, 200, 500, 1000 };
	private static readonly string[] ACHIEVEMENT_STEP_REWARDS = {
		"POTION_HP", "POTION_MANA", "POTION_HP", "SCROLL_RUNE", "POTION_MANA",
		"UPGRADE_STONE", "SCROLL_RUNE", "POTION_HP", "UPGRADE_STONE", "SCROLL_RUNE"
	};

	public static readonly List<int[]> ACHIEVEMENTS_STEPS = new List<int[]>();
	public static readonly List<string[]> ACHIEVEMENTS_IDs = new List<string[]>();
	public static readonly List<string[]> ACHIEVEMENTS_REWARDS = new List<string[]>();
	public static readonly bool[] ACHIEVEMENTS_INCREMENTAL = { true, true, true, true, true, true, true, true, true };

	static Constants()
	{
		for (int key = 0; key < ACHIEVEMENT_FIRST_TARGET.Length; key++) {
			int[] steps = new int[ACHIEVEMENTS_MAX_STEP + 1];
			string[] ids = new string[ACHIEVEMENTS_MAX_STEP + 1];
			for (int step = 0; step <= ACHIEVEMENTS_MAX_STEP; step++) {
				steps[step] = ACHIEVEMENT_FIRST_TARGET[key] * ACHIEVEMENT_STEP_SCALE[step];
				ids[step] = "achievement_" + key + "_" + step;
			}
			ACHIEVEMENTS_STEPS.Add(steps);
			ACHIEVEMENTS_IDs.Add(ids);
			ACHIEVEMENTS_REWARDS.Add(ACHIEVEMENT_STEP_REWARDS);
		}
	}
}
