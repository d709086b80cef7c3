using System.Linq;
using UnityEngine;
using Xunit;

public class ChallengeTests : Scene
{
	private ChallengeManager NewManager()
	{
		return Remake("ChallengeManager").AddComponent<ChallengeManager>();
	}

	/* A new ChallengeManager, after the menu is loaded and its 0.2 s wait has passed */
	private ChallengeManager StartMenu()
	{
		NewManager();
		Application.LoadLevel("menu_new");
		Frames(3);
		return ChallengeManager.instance;
	}

	private static int[] Picked()
	{
		return ChallengeManager.instance.DebugPrint().Split("types[3] ")[1].Split(' ').Select(int.Parse).ToArray();
	}

	private static int Type() { return PlayerPrefs.GetInt("Challenge.type"); }
	private static int Target() { return PlayerPrefs.GetInt("Challenge.target"); }
	private static PopUpManager Popup() { return PopUpManager.GetInstance(); }

	private static string TypeText(object value)
	{
		return string.Format(Localization.Get("STR_CHALLENGE_START" + Type()), value);
	}

	[Fact]
	public void ANewDayStartsTheFirstPickedQuestAfterItsWait()
	{
		NewManager();
		PlayerPrefs.SetInt("Challenge.lastDate", System.DateTime.Today.Day % 28 + 1);
		PlayerPrefs.SetInt("Challenge.state", 2);
		Application.LoadLevel("menu_new");
		Frames(1);
		Assert.Equal(2, ChallengeManager.instance.State);

		Frames(2);
		int[] values = Challenge.ChallengeValues[Picked()[0] - 1, 0];
		Assert.Equal(Picked()[0], Type());
		Assert.Equal(1, ChallengeManager.instance.State);
		Assert.Equal(1, PlayerPrefs.GetInt("Challenge.state"));
		Assert.Equal(values[0], Target());
		Assert.Equal(values[1], PlayerPrefs.GetInt("Challenge.reward"));
		Assert.Equal("Daily Quest: A new quest has begun! " + TypeText(values[0]) + " (reward " + values[1] + ", type 0)", Popup().shown);
	}

	[Fact]
	public void ClearingPaysAndThePopupButtonStartsTheNextTier()
	{
		ChallengeManager manager = StartMenu();
		int[] picked = Picked();
		int gold = 0;
		for (int tier = 0; tier < 3; tier++) {
			int[] values = Challenge.ChallengeValues[picked[tier] - 1, tier];
			Assert.Equal(picked[tier], Type());
			Assert.Equal(values[0], Target());
			manager.AddCount(values[0], picked[tier] % 7 + 1);
			Assert.False(manager.CheckProgress());
			manager.AddCount(values[0], picked[tier]);
			Assert.True(manager.CheckProgress());

			gold += values[1];
			Assert.Equal(gold, PlayerPrefs.GetInt("Profile.gold"));
			Assert.StartsWith("Daily Quest: Quest complete!", Popup().shown);
			Assert.True(Popup().isOpen);
			Popup().SendMessage("OnButton");
			Assert.False(Popup().isOpen);
			Frames(3);
		}
		Assert.Equal(2, manager.State);
		Assert.Equal(3, manager.tier);
		Assert.False(Popup().isOpen);
	}

	[Fact]
	public void ShowCurrentShowsTheCounterTheClearOrStartsAQuest()
	{
		ChallengeManager manager = StartMenu();
		manager.AddCount(2, Type());
		manager.ShowCurrent();
		Assert.StartsWith("Daily Quest: Current quest " + TypeText("2/" + Target()), Popup().shown);

		manager.EndChallenge(false);
		manager.ShowCurrent();
		Frames(3);
		Assert.Equal(1, manager.State);

		PlayerPrefs.SetInt("Challenge.tier", 2);
		manager.AddCount(Target(), Type());
		manager.CheckProgress();
		manager.ShowCurrent();
		Assert.Equal("Daily Quest: All of today's quests are done. Come back tomorrow!", Popup().shown);
	}

	[Fact]
	public void TheSameDayKeepsTheQuestAndClearsItOnceReached()
	{
		StartMenu().AddCount(1, Type());
		int type = Type();

		ChallengeManager manager = StartMenu();
		Assert.Equal(1, manager.State);
		Assert.Equal(type, Type());
		Assert.Equal(1, PlayerPrefs.GetInt("Challenge.counter"));

		manager.AddCount(Target(), type);
		StartMenu();
		Assert.Equal(1, ChallengeManager.instance.tier);
		Assert.Equal(Challenge.ChallengeValues[type - 1, 0][1], PlayerPrefs.GetInt("Profile.gold"));
	}

	[Fact]
	public void DebugPrintGivesTheQuest()
	{
		StartMenu();
		int[] picked = Picked();
		int[] values = Challenge.ChallengeValues[picked[0] - 1, 0];
		Assert.Equal(" === Challenge Begin Tier 1 === \n" +
			"   |_type " + (ChallengeManager.ChallengeType)picked[0] + picked[0] + "\n" +
			"   |_target 0/" + values[0] + "\n" +
			"   |_state Active\n" +
			"   |_Reward " + values[1] + "\n" +
			"   |_types[3] " + string.Join(" ", picked), ChallengeManager.instance.DebugPrint());
	}

	[Fact]
	public void PicksThreeDistinctTypesWithNoPotionOrScrollLast()
	{
		for (int i = 0; i < 50; i++) {
			NewManager();
			int[] picked = Picked();
			Assert.Equal(3, picked.Distinct().Count());
			Assert.All(picked, type => Assert.InRange(type, 1, 6));
			Assert.DoesNotContain(picked[2], new[] { 4, 5 });
		}
	}

	[Fact]
	public void NoActiveQuestAfterEndingOrBeforeStarting()
	{
		ChallengeManager manager = NewManager();
		Application.LoadLevel("level_1");
		Assert.False(manager.CheckProgress());

		manager = StartMenu();
		manager.EndChallenge(false);
		Assert.Equal(0, manager.State);
		Assert.Equal(0, PlayerPrefs.GetInt("Challenge.state"));
		Assert.False(manager.CheckProgress());
	}
}
