using Prime31;
using UnityEngine;
using Xunit;

public class AchievementsTests : Scene
{
	/* MonsterKillCount's targets start 10, 20, 50; its step rewards start POTION_HP, POTION_MANA, POTION_HP */
	private AchievementsManager Manager()
	{
		Remake("Achievements").AddComponent<AchievementsManager>().Initialize();
		return AchievementsManager.instance;
	}

	[Fact]
	public void PassingTargetsStepsRewardsIncrementsAndIsKept()
	{
		PlayGameServices.signedIn = true;
		AchievementsManager manager = Manager();
		manager.AddToKey("MonsterKillCount", 25, true, true);
		Assert.Equal(1, PlayerPrefs.GetInt("POTION_HP_QT"));
		Assert.Equal(1, PlayerPrefs.GetInt("POTION_MANA_QT"));
		manager.SetKey("GoldColectCount", 100, true, true);

		Assert.Equal(10, PlayGameServices.increments["achievement_0_0"]);
		Assert.Equal(10, PlayGameServices.increments["achievement_0_1"]);
		Assert.False(PlayGameServices.increments.ContainsKey("achievement_0_2"));
		Assert.Equal(100, PlayGameServices.increments["achievement_1_0"]);

		PlayGameServices.signedIn = false;
		manager = Manager();
		Assert.Equal(25, manager.GetKeyValue("MonsterKillCount"));
		Assert.Contains("MonsterKillCount - s:2 v:25/50 i:20", manager.Debugging());
		Assert.Contains("GoldColectCount - s:1 v:100/200 i:100", manager.Debugging());
	}

	[Fact]
	public void RewardsEachPassedStepOnceAndSendsNothingWhileSignedOut()
	{
		AchievementsManager manager = Manager();
		manager.AddToKey("MonsterKillCount", 25, false, true);
		manager.AddToKey("MonsterKillCount", 0, false, true);

		Assert.Equal(1, PlayerPrefs.GetInt("POTION_HP_QT"));
		Assert.Equal(1, PlayerPrefs.GetInt("POTION_MANA_QT"));
		Assert.Empty(PlayGameServices.increments);
		Assert.Contains("MonsterKillCount - s:2 v:25/50 i:0", manager.Debugging());
	}

	[Fact]
	public void CheckStopsAtTheLastStep()
	{
		AchievementsManager manager = Manager();
		manager.AddToKey("MonsterKillCount", 20000, false, true);
		manager.AddToKey("MonsterKillCount", 1, false, true);

		Assert.Equal(3, PlayerPrefs.GetInt("POTION_HP_QT"));
		Assert.Equal(2, PlayerPrefs.GetInt("POTION_MANA_QT"));
		Assert.Equal(3, PlayerPrefs.GetInt("SCROLL_RUNE_QT"));
		Assert.Equal(2, PlayerPrefs.GetInt("UPGRADE_STONE_QT"));
		Assert.Contains("MonsterKillCount - s:9 v:20001/10000", manager.Debugging());
	}

	[Fact]
	public void RefreshSendsWhatWasEarnedWhileSignedOut()
	{
		AchievementsManager manager = Manager();
		manager.AddToKey("MonsterKillCount", 25, true, true);
		manager.RefreshAchievements();
		Assert.Empty(PlayGameServices.increments);

		PlayGameServices.signedIn = true;
		manager.RefreshAchievements();
		Assert.Equal(10, PlayGameServices.increments["achievement_0_0"]);
		Assert.Equal(10, PlayGameServices.increments["achievement_0_1"]);
		Assert.Equal(5, PlayGameServices.increments["achievement_0_2"]);
		Assert.Equal(25, PlayerPrefs.GetInt(Constants.ACHIEVEMENTS_KEY_TAG + "MonsterKillCount.incremented"));

		manager.RefreshAchievements();
		Assert.Equal(3, AchievementsManager.total_GPS_Calls);
	}

	[Fact]
	public void DebuggingReportsEveryKeyAndTheCalls()
	{
		PlayGameServices.signedIn = true;
		AchievementsManager manager = Manager();
		manager.AddToKey("MonsterKillCount", 25, false, true);

		string[] lines = manager.Debugging().Split('\n');
		Assert.Equal("Count 9", lines[0]);
		Assert.Equal("Achievement.MonsterKillCount - s:2 v:25/50 i:20", lines[1]);
		Assert.Equal("Achievement.TotalStarsCount - s:0 v:0/3 i:0", lines[9]);
		Assert.Equal("Total Calls 2", lines[10]);
	}

	[Fact]
	public void ReadsKeysByNameAndIndex()
	{
		AchievementsManager manager = Manager();
		manager.AddToKey("GoldSpentCount", 7, false, false);
		manager.SetSubimitedKey("GoldSpentCount", 4);

		Assert.Equal(2, manager.GetIndexOfKey("GoldSpentCount"));
		Assert.Equal("GoldSpentCount", manager.GetKeyOfIndex(2));
		Assert.Equal(7, manager.GetKeyValue("GoldSpentCount"));
		Assert.Equal(7, manager.GetKeyValue(2));
		Assert.Equal(4, manager.GetKeySubimited("GoldSpentCount"));

		manager.Save();
		Assert.Equal(4, Manager().GetKeySubimited(2));
	}
}
