/*
 * Owns the game's achievements as a scene-persistent singleton: Initialize builds one Achievement
 * per fixed key, configured from the Constants tables at the same index, and immediately refreshes
 * it. Gameplay code then changes counters by key through SetKey or AddToKey, which forward to the
 * matching Achievement, and Save writes every achievement before flushing PlayerPrefs. It also
 * grants achievement rewards as PlayerPrefs item counters and counts calls made to Play Games
 * Services.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31;

public class AchievementsManager: MonoBehaviour {

	public static AchievementsManager instance;
	static string tag;
	static int achievementsLength;
	static Dictionary<string, int> 	achievementsIndex;
	static Achievement[]			achievement;
	
	static List<string[]>			constAchievementsID;
	static List<string[]>			constAchievementReward;
	static List<int[]>				constAchievementTargetStep;
	static bool[]					constAchievementIsNormal;
	static int 						maxSteps;
	static bool						debug;
	public static int 				total_GPS_Calls;
	
	void Awake(){
		// The first instance survives scene loads and creates the key index; later copies destroy
		// themselves.
		if(instance == null){		
			instance = this;
			achievementsIndex = new Dictionary<string, int>();
			DontDestroyOnLoad(gameObject);
		} else if( instance != this){
			Destroy(gameObject);
		}
	}
	
	/// <summary>
	/// Needs Awake to have created the index, and can run only once: a second call adds the same
	/// keys again and Dictionary.Add throws.
	/// </summary>
	public void Initialize() {
		debug = 				Constants.ACHIEVEMENT_DEBUG;
		total_GPS_Calls =	0;
		tag =				  	Constants.ACHIEVEMENTS_KEY_TAG;
		constAchievementTargetStep =	Constants.ACHIEVEMENTS_STEPS;
		constAchievementsID = 	Constants.ACHIEVEMENTS_IDs;
		constAchievementReward = Constants.ACHIEVEMENTS_REWARDS;
		constAchievementIsNormal =	Constants.ACHIEVEMENTS_INCREMENTAL;
		// Every achievement gets the same step count.
		maxSteps		= 		Constants.ACHIEVEMENTS_MAX_STEP;

		// Array position is the index into every Constants list, so those lists must follow this
		// order and hold at least nine entries.
		string[] keys		=	new []{
			"MonsterKillCount",
			"GoldColectCount",
			"GoldSpentCount",
			"UpgradeGearCount",
			"UpgradeSkillCount",
			"PotionsUsedCount",
			"ScrollRuneUsedCount",
			"ThreeStarsCount",
			"TotalStarsCount"
		};

		achievementsLength = keys.Length	;
		achievement	= new Achievement[achievementsLength];

		for(int i =0 ; i < achievementsLength ; i++) {
			StartKey(keys[i], i, maxSteps);
		}
	}
	
	void StartKey(string key, int index, int steps) {
		achievementsIndex.Add(key, index);
		achievement[index] = new Achievement();
		achievement[index].Init(steps, key, constAchievementsID[index], 
			constAchievementIsNormal[index], constAchievementTargetStep[index], constAchievementReward[index]);
		achievement[index].RefreshAchievement();
	}
	
	public void Save() {
		for(int i=0; i<achievementsLength; i++) {
			achievement[i].Save();
		}
		PlayerPrefs.Save();
	}

	public void RefreshAchievements() {
		
		for(int i=0; i<achievementsLength; i++) {
			achievement[i].RefreshAchievement();
		}

		Save();
	}
	
	public void SetKey(string key, int value, bool save, bool check) {
		// Unknown keys throw KeyNotFoundException from the dictionary lookup.
		int i = GetIndexOfKey(key);
		achievement[i].SetValue(value, save, check);
	}

	public void SetSubimitedKey(string key, int value) {
		int i = GetIndexOfKey(key);
		// Not persisted until the next Save.
		achievement[i].Subimited = value;
	}
	
	public void AddToKey(string key, int value, bool save, bool check) {
		int i = GetIndexOfKey(key);
		achievement[i].AddValue(value, save, check);

		if(debug) {
			if(Application.loadedLevelName!="menu_new")
			{
				if(key=="GoldColectCount")
				{
					GameObject.Find("LabelGoldDebugger").SendMessage("Init", achievement[i].Value, SendMessageOptions.DontRequireReceiver);
				}
			}
		}	
	}
	
	public int GetKeyValue(string key) {

		int i = achievementsIndex[key];

		return GetKeyValue(i);
	}
	
	public int GetKeyValue(int i) {
		return achievement[i].Value;
	}

	public int GetKeySubimited(string key) {
		int i = achievementsIndex[key];
		return GetKeySubimited(i);
	}
		
	public int GetKeySubimited(int i) {
		return achievement[i].Subimited;
	}
		
	public int GetIndexOfKey(string key) {
		return achievementsIndex[key]; 
	}	
	public string GetKeyOfIndex(int i) {
		return achievement[i].Key;
	}	
	
	public void RewardItem(string itemID, int quant, int gem) {
		// The counter is written with SetInt only and is flushed by the PlayerPrefs.Save in Save;
		// gem is used only in the log.
		string key =  itemID + "_QT";

		int value = PlayerPrefs.GetInt(key);
		value += quant;
		PlayerPrefs.SetInt(key, value);

		
		if(debug) print("  |_Reward: " + itemID + "/ gem" + gem);
	}
	
	public string Debugging() {
		string debugKeyString = "Count " + achievementsLength + "\n";
		
		for(int i =0; i<achievementsLength; i++)
		{
			// Step is read through the clamped property, so a maxed achievement shows its last
			// target.
			int step = achievement[i].Step;
			
			debugKeyString += "" + (tag + achievement[i].Key) + " - s:" + step + " v:" + achievement[i].Value + "/" + achievement[i].StepTarget[step];
			if(achievement[i].Incremental)
				debugKeyString += " i:" + achievement[i].ValueIncremented;
			
			debugKeyString += "\n";
		}
		
		debugKeyString += "Total Calls " + total_GPS_Calls;
				
		return debugKeyString;
	}	
}
