/*
 * Runs a chain of three daily challenges from one object that survives scene loads, with all
 * progress held in static fields mirrored to PlayerPrefs. Awake draws three distinct challenge
 * types; each time the menu scene loads, Initialize reloads the saved values, CheckDate restarts
 * the chain on a new day, and the result is saved. Gameplay feeds AddCount, CheckProgress compares
 * the counter with the target, and EndChallenge pays the reward, advances the tier and lets the
 * popup's button call Init for the next tier. Load overwrites every static value, so changes must
 * be saved before any later Load.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ChallengeManager : MonoBehaviour {

	/// <summary>
	/// Clear is set only once the tier reaches 3, meaning all three challenges are done for the
	/// day.
	/// </summary>
	public enum ChallengeState {
		None,
		Active,
		Clear
	};

	/// <summary>
	/// Values 1 to 7 match the rows of Challenge.ChallengeValues in order; None has no row.
	/// </summary>
	public enum ChallengeType {
		None,
		MonstersKilled,
		BossKilled,
		GoldCollected,
		PotionsUsed,
		ScrollsUsed,
		Stars,
		ClearTime
	};

	public static ChallengeManager instance;
	private static ChallengeState state;
	private static ChallengeType type;
	/// <summary>
	/// m_tier indexes both dialyQuests and the table column, and reaching 3 ends the chain.
	/// </summary>
	private static int counter, target, challengeReward, rewardType, m_tier;
	/// <summary>
	/// Holds only the day of the month, or -1 when nothing has been saved.
	/// </summary>
	private static int lastDate;
	private static int completedChallenges;
	/// <summary>
	/// This list lives only in memory and is drawn again whenever a first instance wakes; it is not
	/// written to PlayerPrefs.
	/// </summary>
	private static List<int> dialyQuests;
	bool debug;
	
	void Awake() {
		if (instance == null) {
			instance = this;
			DontDestroyOnLoad(gameObject);
			debug = Constants.CHALLENGE_DEBUG;
			dialyQuests = new List<int>();
			
			// Random.Range with ints excludes its upper bound, so each pick is a type from 1 to 6,
			// and a duplicate pick is simply retried without advancing i.
			for (int i = 0; i<3; ) {
				int random = Random.Range (1, 7);
				int random2 = Random.Range (1, 7);
				int random3 = Random.Range (1, 7);
				int[] values = {random,random2,random3};
				int v = Random.Range (0, 3);
				int value = values[v];

				if (!dialyQuests.Contains(value)) {
					if (i<2) {
						dialyQuests.Add (value);
						i++;
					} 
					else if (	value!= (int)ChallengeType.PotionsUsed 
				         		&& value!= (int)ChallengeType.ScrollsUsed) {
						dialyQuests.Add(value);
						i++;
					}
				}
			}
		} else if (instance != this) {
			Destroy(gameObject);
		}
	}
	
	/// <summary>
	/// Every scene load refreshes the static state from PlayerPrefs; only the menu scene goes on to
	/// the daily date check.
	/// </summary>
	void OnLevelWasLoaded() {
		
		Load ();

		if (Application.loadedLevelName == "menu_new") {
			StartCoroutine("Initialize");
		}
	}

	public int State {
		get { return (int)state; }
	}

	public int tier {
		get { return m_tier; }
	}

	/// <summary>
	/// Started by name from the popup's ButtonAction and from ShowCurrent; after a 0.2 second wait
	/// it begins the challenge for the current tier.
	/// </summary>
	void Init(){
		StartCoroutine("GetChallengeDelay");
	}

	IEnumerator GetChallengeDelay(){
		yield return new WaitForSeconds(0.2f);
		GetChallenge(dialyQuests[m_tier]);

	}

	IEnumerator Initialize() {
		yield return new WaitForSeconds(0.2f);
		Load();
		CheckDate();
		Save();
	}

	/// <summary>
	/// A different day resets the chain to tier 0; on the same day an active challenge may complete
	/// at once, and a fresh day with nothing started begins tier 0.
	/// </summary>
	void CheckDate() {		
		int newDate = System.DateTime.Today.Day;
		
		if (lastDate != newDate) {
			state= ChallengeState.None;
			
			InitChallenge();
			
			lastDate = newDate;
		} else {
			if (state == ChallengeState.Active) {
				CheckProgress();
			} else if (state == ChallengeState.None) {
				if (m_tier == 0) InitChallenge ();
			}
		}
	}

	void Save() {
		PlayerPrefs.SetInt("Challenge.lastDate", lastDate);
		PlayerPrefs.SetInt("Challenge.counter", counter);
		PlayerPrefs.SetInt("Challenge.target", target);
		PlayerPrefs.SetInt("Challenge.type", (int)type);
		PlayerPrefs.SetInt("Challenge.state", (int)state); 
		PlayerPrefs.SetInt("Challenge.completed", completedChallenges);
		PlayerPrefs.SetInt("Challenge.tier",m_tier);
		PlayerPrefs.SetInt("Challenge.reward",challengeReward);
		PlayerPrefs.SetInt("Challenge.rewardType", rewardType);
		PlayerPrefs.Save();
	}
	
	void Reset() {
		PlayerPrefs.DeleteKey("Challenge.lastDate");
		PlayerPrefs.DeleteKey("Challenge.counter");
		PlayerPrefs.DeleteKey("Challenge.target");
		PlayerPrefs.DeleteKey("Challenge.type");
		PlayerPrefs.DeleteKey("Challenge.state"); 
		PlayerPrefs.DeleteKey("Challenge.completed");
		PlayerPrefs.DeleteKey("Challenge.tier");
		PlayerPrefs.DeleteKey("Challenge.reward");
		PlayerPrefs.DeleteKey("Challenge.rewardType");
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Defaults give state None, type None and tier 0 when no data has been saved.
	/// </summary>
	void Load() {
		lastDate = PlayerPrefs.GetInt("Challenge.lastDate", -1);
		counter = PlayerPrefs.GetInt("Challenge.counter", 0);
		target = PlayerPrefs.GetInt("Challenge.target", 0);
		type = (ChallengeType)PlayerPrefs.GetInt("Challenge.type", 0);
		state = (ChallengeState)PlayerPrefs.GetInt("Challenge.state", 0);
		completedChallenges = PlayerPrefs.GetInt("Challenge.completed", 0);
		m_tier = PlayerPrefs.GetInt("Challenge.tier", 0);
		challengeReward = PlayerPrefs.GetInt("Challenge.reward",0);
		rewardType = PlayerPrefs.GetInt("Challenge.rewardType", 0);
	}
	
	/// <summary>
	/// Progress counts only when m_type matches the current type; the counter is written to
	/// PlayerPrefs but not flushed until the next Save.
	/// </summary>
	public void AddCount(int value, int m_type) {
		if (type == (ChallengeType)m_type) {
			counter += value;
		}
		PlayerPrefs.SetInt("Challenge.counter",counter);
	}

	public bool CheckProgress() {		
		if (state != ChallengeState.Active) {
			if (debug) print("no challenge to check");
			return false;
		}
		
		if (debug) print ("Check " + counter + "/" + target);
		
		
		// E.g. counter 5 with target 5 completes the challenge and pays its reward.
		if (counter >= target) {
			EndChallenge(true);
			return true;
		}
		
		return false;
	}

	public void InitChallenge() {	
		
		if (state == ChallengeState.Active) {
			if (debug) print ("challenge already in progress");
			return;
		}
		
		if (state == ChallengeState.Clear) {
			if (debug) print ("challenge already done today");
			return;
		}

		// ResetValues sets the tier back to 0, so this always starts from the first daily quest.
		ResetValues();
		GetChallenge(dialyQuests[m_tier]);
		Save ();
	}
	
	public void EndChallenge(bool clear) {

		if (state == ChallengeState.Clear) {
			return;
		}
		
		if (clear) {
			// Reloads so the reward and state come from the saved values rather than stale memory.
			Load();
			if (state != ChallengeState.Active) {
				if (debug) print ("no challenge to clear");
				return;
			}

			state = ChallengeState.None;

			Reward(challengeReward, rewardType);
			
			// Pressing the popup's button calls Init on this object, which starts the next tier;
			// after the third tier the action is dropped.
			ButtonAction action = new ButtonAction();
			action.Init(gameObject, "Init", null); 
			completedChallenges += 1;
			
			m_tier += 1;

			if (m_tier>=3){
				action = null;
			}

			Save();
				
			ShowPopup(action, 0);
			
		} else {
			// A failed challenge keeps its tier, so the next Init restarts the same tier with the
			// counter at 0.
			state = ChallengeState.None;
		}
		
		if (m_tier >= 3) {
			state = ChallengeState.Clear;
		}

		Save();
	}
	
	void DisableButton() {
		if (Application.loadedLevelName == "menu_new") {
			GameObject challengeButton = GameObject.Find("07DailyQuest");
			if (challengeButton != null) {
				challengeButton.GetComponent<UIButton>().isEnabled = false;
			}
		}
	}

	/// <summary>
	/// State and rewardType are left as they are.
	/// </summary>
	void ResetValues() {
		type = ChallengeType.None;
		target = 0;
		challengeReward = 0;
		counter = 0;
		m_tier = 0;
		Save ();
	}

	/// <summary>
	/// Any other reward code gives nothing.
	/// </summary>
	void Reward(int value, int type) {
		switch (type) { 
			case 0: // Gold
				Profile.AddGold(value, true);
				break;
			case 1: // Red
				Profile.AddMaterial(ItemForgeCost.UPGRADE_MATERIAL.Red, value);
				break;
			case 2: // Green
				Profile.AddMaterial(ItemForgeCost.UPGRADE_MATERIAL.Green, value);
				break;
			case 3: // Blue
				Profile.AddMaterial(ItemForgeCost.UPGRADE_MATERIAL.Blue, value);
				break;
			case 4: // Gems
				Profile.AddGem(value, true);
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// challengeType is 1-based, so type 1 at tier 0 reads row 0 and sets target 50 and reward 300.
	/// </summary>
	void GetChallenge(int challengeType) {
		if (state == ChallengeState.Active || state == ChallengeState.Clear) {
			return;
		} 
		
		state = ChallengeState.Active;
		type = (ChallengeType)challengeType;

		int[] values = Challenge.ChallengeValues[challengeType - 1, m_tier];
				
		target = values[0];
		challengeReward = values[1];
		counter = 0;

		ShowPopup(null, 1);	
		Save ();
		
		if (debug) print (DebugPrint());
	}

	void ShowPopup(ButtonAction action, int complete) {
		PopUpManager popup = PopUpManager.GetInstance();

		string title = Localization.Get("STR_CHALLENGE_TITLE");
		string msg = string.Empty;

		// The text key is STR_CHALLENGE_START followed by the type number, with the target filled
		// into the text.
		string format = string.Format(Localization.Get("STR_CHALLENGE_START" + ((int)type).ToString()), target);

		if (complete == 0) msg = Localization.Get("STR_CHALLENGE_COMPLETE");
		if (complete == 1) msg = Localization.Get("STR_CHALLENGE_START");

		popup.ShowChallengeMessage(title, msg, 
		                           PopUpManager.PopUpButtons.CHALLENGE, action, 
		                           format, challengeReward, rewardType );
		// The Challenges object is told to run Start again if it exists; a missing receiver causes
		// no error.
		GameObject challengeMessage = GameObject.Find ("Challenges");
		if (challengeMessage != null) {
			challengeMessage.SendMessage("Start", SendMessageOptions.DontRequireReceiver);
		}
	}

	public void ShowCurrent() {
		PopUpManager popup = PopUpManager.GetInstance();
		
		string title = Localization.Get("STR_CHALLENGE_TITLE");

		// Init is delayed, so state is still None here and neither branch below runs; the new
		// challenge shows its own start popup afterwards.
		if (state == ChallengeState.None) Init ();

		if (state == ChallengeState.Clear) {
			popup.Show(title, Localization.Get("STR_CHALLENGE_CLEAR"), 
			           PopUpManager.PopUpButtons.YES, null, null, 0);
			
		} else if (state == ChallengeState.Active) {
				
			string msg = Localization.Get("STR_CHALLENGE_CURRENT");
			// Shows progress such as "3/5" in place of the target.
			string counterText = counter + "/" + target;
			string counterFormat = string.Format(Localization.Get("STR_CHALLENGE_START" + ((int)type).ToString()), counterText);

			popup.ShowChallengeMessage(title, msg, 
				                           PopUpManager.PopUpButtons.CHALLENGE, null, 
				                           counterFormat, challengeReward, rewardType);
			
		}
	}

	/// <summary>
	/// Shows the tier 1-based and needs all three daily quests to be present.
	/// </summary>
	public string DebugPrint()
	{
		string debugInfo = " === Challenge Begin Tier " + (m_tier+1) + " === \n" +
			"   |_type " + type.ToString() + ((int)type) + "\n" +
				"   |_target " + counter + "/" + target + "\n" +
				"   |_state " + state.ToString() + "\n" +
				"   |_Reward " + challengeReward + "\n" + 
				"   |_types[3] " + dialyQuests[0] + " " + dialyQuests[1] + " " + dialyQuests[2];
		
		return debugInfo;
	}
}
