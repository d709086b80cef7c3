/*
 * Tracks one counter-based achievement split into steps with cumulative targets, stored in
 * PlayerPrefs under keys built from a tag and the key. Changing the counter can run
 * CheckAchievement, which grants each reached step's reward through AchievementsManager and
 * reports the step's share to Play Games Services through Increment; RefreshAchievement re-sends
 * progress when the reported amount lags the counter, and Save writes the state back.
 */
using UnityEngine;
using Prime31;

public class Achievement {
	private int					m_size;
	private string				m_Key;
	private string[]			m_IDs;
	private bool				m_Incremental;
	/// <summary>
	/// Local running total; targets are compared with it directly, so they are cumulative.
	/// </summary>
	private int					m_Value;
	/// <summary>
	/// Total already sent to Play Games Services across all steps, capped at m_Value.
	/// </summary>
	private int					m_ValueIncremented;
	/// <summary>
	/// Current step index; CheckAchievement can leave it at m_size + 1, meaning maxed, while the
	/// Step property clamps to m_size.
	/// </summary>
	private int					m_Step;
	private int					m_lastOnlineStep; 
	private int[]				m_StepTarget;
	private string[]			m_rewards;
	private int					m_subimited;
	private string 				kTag;
	private int					previousStepsValues;

	private bool				debug;

	public Achievement() {
	}

	public int Size { get { return m_size; } }
	public string Key { get { return m_Key; } }
	public string[] IDs { get { return m_IDs; }}
	public bool Incremental { get{ return m_Incremental; } set { m_Incremental = value;}}

	public int Value { get { return m_Value; } set { m_Value = value;}}
	public int ValueIncremented { get { return m_ValueIncremented; } set { m_ValueIncremented = value;}}

	public int Step { get { return Mathf.Clamp(m_Step,0,m_size); } set { m_Step = Mathf.Clamp(value,0,m_size);}}
	public int[] StepTarget { get {return m_StepTarget;}}
	public string[] Rewards { get {return m_rewards;}}
	public int Subimited { get { return m_subimited; } set { m_subimited = value;}}

	/// <summary>
	/// Must run first, since every PlayerPrefs key is built from kTag and m_Key; unsaved keys read
	/// back as 0, so a new achievement starts at step 0 with nothing reported.
	/// </summary>
	public void Init(int size, string key, string[] IDs, bool isIncremental , int[] stepTarget, string[] rewards) {

		debug		   	= Constants.ACHIEVEMENT_DEBUG;
		kTag 		   	= Constants.ACHIEVEMENTS_KEY_TAG;

		m_size 			=	size;
		m_Key	 		=	key;
		m_IDs		   	=	IDs;
		m_Incremental  	=	isIncremental;
		m_StepTarget  	=	stepTarget;

		m_Value			= PlayerPrefs.GetInt(kTag+m_Key);
		m_ValueIncremented = PlayerPrefs.GetInt(kTag+m_Key+".incremented");
		m_Step			= PlayerPrefs.GetInt(kTag+m_Key+".step");
		m_lastOnlineStep= PlayerPrefs.GetInt(kTag+m_Key+".lastOnlineStep");
		m_subimited		= PlayerPrefs.GetInt(kTag+m_Key+".subimited");
		m_rewards		= rewards ;
	}

	public void Save( ) {
		SetOnPrefValue();
		SetOnPrefSteps();
		SetOnPrefIncremented();
		SetOnPrefSubimitedValue();
	}

//================================================================
// ON PREF VALUES
//================================================================

	// still have a value (ammount of gold) on a pref key
	void SetOnPrefValue() {
		PlayerPrefs.SetInt(kTag+m_Key, m_Value);
	}

	// still have a value (ammount of gold) on a pref key
	void SetOnPrefSubimitedValue() {
		PlayerPrefs.SetInt(kTag+m_Key+".subimited", m_subimited);
	}
	
	// also need to save the ammount of incremented on the achivements on gps (need to know what was the last update) 
	void SetOnPrefIncremented() {
		PlayerPrefs.SetInt(kTag+m_Key+".incremented", m_ValueIncremented);
	}

	// on what step the achivement is
	void SetOnPrefSteps() {
		PlayerPrefs.SetInt(kTag+m_Key+".step", m_Step);
	}

	// what was the last saved step online, to check if the device is loaded or need to update the device
	void SetOnPrefLastOnlineStep() {
		PlayerPrefs.SetInt(kTag+m_Key+".lastOnlineStep", m_lastOnlineStep);
	}

//================================================================
// UPDATE ON GPS
//================================================================

	public void CheckAchievement() {

		if(m_Step >= m_size+1){
			if(debug) Debug.Log("== Achievement Maxed ==");
			return;
		}

		if(debug) Debug.Log("== Checking achievement Begin ==\n  |_ key "+m_Key+": "+m_Value+"/"+m_StepTarget[m_Step] + " - "+ m_Step);

		if(!m_Incremental) return;

		
		// Example: targets {10, 30}, m_Value 12, nothing reported, step 0: stepMax 10,
		// lastIncValue 0, incremented 12 capped to 10, so m_ValueIncremented becomes 10 and the
		// loop stops at step 1 since 12 < 30.
		while ( m_Step <= m_size && m_Value >= m_StepTarget[m_Step] ) {

			if(debug) Debug.Log("  |_calculating");

			// save previous values
			previousStepsValues = CalculatePreviousSteps(m_Step);
			
			// normalize Values
			int stepMax		= (m_StepTarget[m_Step] - previousStepsValues);
			// Part of this step already reported: the reported total minus the earlier steps'
			// cumulative target.
			int lastIncValue	= Mathf.Clamp(m_ValueIncremented - previousStepsValues, 0, 10000);
			int	incremented	= m_Value - previousStepsValues - lastIncValue;

			if(debug) Debug.Log("  |_incremented " + incremented+"; previousIncremented " + lastIncValue + "\n  |_stepMax "+stepMax+";");
				
			// The reward is granted even when not signed in, though Increment then sends nothing.
			AchievementsManager.instance.RewardItem(m_rewards[m_Step], 1, (m_Step + 1));

			if(incremented > stepMax) 
				incremented = stepMax;
			
			// increment step	
			Increment(m_Step,incremented);
			m_Step++;
		}
	}

	

	/// <summary>
	/// Replays every completed step at its full width, rebuilds the reported total, then sends the
	/// current step its unsent remainder.
	/// </summary>
	public void RefreshAchievement() {
		
		if(debug) Debug.Log("== Refresh achievement Begin ==" + m_Key);

		if( !PlayGameServices.isSignedIn()  ) {
			if(debug) Debug.Log("  |_must to be logged in");
			return;
		}

		
		if( m_Value == m_ValueIncremented) {
			if(debug) Debug.Log("  |_no refresh needed");
			return;
		}

		// Example: targets {10, 30}, m_Step 1, m_Value 15, saved reported 12: step 0 is sent 10,
		// m_ValueIncremented becomes 10 + 5 = 15, incValue is 12 - 10 = 2, so step 1 is sent 15 -
		// 10 - 2 = 3.
		int tempStep = 0;

		int tmpLastIncValue = m_ValueIncremented;
		m_ValueIncremented = 0;

		for( ; tempStep < m_Step; tempStep ++) {

			int val = m_StepTarget[tempStep] - CalculatePreviousSteps(tempStep);
			Increment(tempStep, val);
		}
		int previousTempStepsValues = CalculatePreviousSteps(tempStep);

		// Nothing was replayed, so the saved reported amount is restored.
		if(tempStep == 0) {
			m_ValueIncremented = tmpLastIncValue;
		} else {
			m_ValueIncremented += m_Value - previousTempStepsValues ;
		}

		// Ten or more completed steps end the refresh here.
		if(tempStep >= 10) { 
			if(debug) Debug.Log("  |_achievement maxed out");
			return;
		}

		int incValue = Mathf.Clamp(tmpLastIncValue - previousTempStepsValues, 0, 10000);
		int	incremented	= m_Value - previousTempStepsValues - incValue;

		if(debug) Debug.Log(
			"  |_Calculating current step increment:\n    |_Last increment "+tmpLastIncValue+
			"\n    |_current value : "+m_Value+
			"\n    |_last inc value calculated: "+ incValue+
			"\n    |_incremented: " + incremented );

		Increment(tempStep,incremented);
	}

//================================================================
// REWARD
//================================================================

	void Increment(int step, int value) {
		if(debug) Debug.Log("  |_attempt to increment");

		// When not signed in it returns before sending or counting, so the amount stays pending
		// for RefreshAchievement.
		if( !PlayGameServices.isSignedIn()  ) {
			if(debug) Debug.Log("    |_must to be logged in");
			return;
		}

		PlayGameServices.incrementAchievement(m_IDs[step],value);
		AchievementsManager.total_GPS_Calls ++;

		m_ValueIncremented += value;
		if( m_ValueIncremented > m_Value) {
			m_ValueIncremented = m_Value;
			if(debug) Debug.Log("    |_values equalized");
		}


		if(debug) Debug.Log("    |_incremented "+value + "; total " + m_Value + "/" + m_ValueIncremented + "inc");

		if(debug) Debug.Log("    |_Total gps calls: " + AchievementsManager.total_GPS_Calls);
	}

	/// <summary>
	/// Cumulative target of the previous step, or 0 for step 0: where the given step's range
	/// starts.
	/// </summary>
	int CalculatePreviousSteps(int step) { 
		int	preSteps = 0;
		step--;
		if(step < 0) return preSteps;
		preSteps = m_StepTarget[step];
		return preSteps;
	}
	
//================================================================
// ADD VALUE
//================================================================

	public void AddValue(int value, bool save, bool check) {
		m_Value += value;

		// Check runs before save so an advanced step is persisted by the same call.
		if(check) CheckAchievement();
		if(save) Save();
	}

//================================================================
// SET VALUE
//================================================================

	public void SetValue(int value, bool save, bool check) {
		m_Value = value;

		if(check) CheckAchievement();
		if(save) Save();
	}

//================================================================
// SET VALUE
//================================================================
	public void SerSubimitedValue(int value, bool save) {
		m_subimited = value;
	
		if(save) SetOnPrefSubimitedValue();
	}

}
