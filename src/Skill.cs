using UnityEngine;
using System.Collections;

/// <summary>
/// Base for every skill. Subclasses override StartSkill for the effect itself and IsReady to refuse
/// a recast while busy.
/// </summary>
public class Skill : MonoBehaviour
{
	public string skillID;
	public GameObject caster;
	protected StatController casterStatCtrl;
	protected Animation casterAnimation;
	protected bool isAuxSkill;
	protected Skill parentSkill;

	private int _skillLevel = 1;
	public int skillLevel{get{return _skillLevel;}}

	public Vector2 skillKillRagForce;
	public float damageSkillPowerMultiplier;

	public bool pushesBack; 

	/* Stat modifiers for skill */
	public StatModifierByLevel[] casterBuffs;
	public StatModifierByLevel[] enemyBuffs;

	public StatModifierByLevel skillDamage = new StatModifierByLevel(StatType.Damage, StatModifierType.Additive,
	                                                                 new float[Constants.MAX_ITEM_LEVEL]);
	public bool usesMana = true;
	public StatModifierByLevel manaCost = new StatModifierByLevel(StatType.Mana, StatModifierType.Additive,
	                                                              new float[Constants.MAX_ITEM_LEVEL]);
	public float[] skillDuration = new float[Constants.MAX_ITEM_LEVEL];

	public SkillController.AvaiableAnimations skillAnimation;
	/* Wait time after the animation and before skill takes effect */
	public float preWaitTimeMultiplier = 1.0f;
	/* Wait time after the skill effects disappear */
	public float postWaitTime;

	protected GameObject playerGO;
	protected Transform playerTR;
	protected StatController playerStatCtrl;
	protected SkillController playerSkillCtrl;

	public GameObject globalsTarget;

	public float timeStart;

	private void Awake()
	{
		// Every skill resolves the player by tag in Awake, so an object tagged "Player" must exist
		// before any skill wakes.
		playerGO = GameObject.FindWithTag("Player");
		playerTR = playerGO.transform;
		playerStatCtrl = playerGO.GetComponent<StatController>();
		playerSkillCtrl = playerGO.GetComponent<SkillController>();
		globalsTarget = GameObject.Find("_Main Camera");
	}

	public void SetSkillLevel(int level)
	{
		// Only 1 to 5 is accepted. Out-of-range values are logged and the previous level is kept.
		if(level < 1 || level > Constants.MAX_ITEM_LEVEL) {
			Debug.LogError("(Skill:SetSkillLevel) Skill level outside required range (1-5)", transform);
			return;
		}
		this._skillLevel = level;
	}
	
	/** Check if skill has enough mana to cast. If chargeForMana is true the mana is substracted right there */
	public bool IsReady(StatController casterSC)
	{
		// This overload charges the mana as well, so calling it is not a side-effect-free check.
		return IsReady(casterSC, true);
	}

	/** Check if skill has enough mana to cast. If chargeForMana is true the mana is substracted right there */
	public virtual bool IsReady(StatController casterSC, bool chargeForMana)
	{
		/* We are not going to cast this skill with mana */
		if(!usesMana) 
			return true;

		/* (has more mana than the manacost) */
		return CheckForMana(casterSC, GetManaCost(), chargeForMana);

	}

	public void DoSkill(GameObject caster)
	{
		DoSkill(caster, caster.transform.position, caster.transform.rotation, Vector3.zero);
	}

	public void DoSkill(GameObject caster, Vector3 sourcePos, Quaternion sourceRot)
	{
		DoSkill(caster, sourcePos, sourceRot, Vector3.zero);
	}

	public void DoSkill(GameObject caster, Vector3 sourcePos, Quaternion sourceRot, Vector3 dir)
	{
		// A null caster is logged and nothing starts, so no coroutine runs and no mana is
		// refunded.
		if(caster == null) {
			Debug.LogError("(Skill:DoSkill) caster GameObject has not been set", transform);
			return;
		}
		this.caster = caster;
		/* Skills that are launched by other skills (caster is a Skill script) or that */
		/* do not have a StatController attached to the caster */
		if(caster.GetComponent<Skill>() != null) {
			Debug.Log("(Skill:DoSkill) Caster GameObject has Skill, this has become an Auxiliary Skill", transform);
			this.isAuxSkill = true;
			this.parentSkill = caster.GetComponent<Skill>();
		} else {
			casterStatCtrl = caster.GetComponent<StatController>();
		
			if(caster == playerGO)
				casterAnimation = caster.GetComponentInChildren<Animation>();
			// The enum name is sent as the animation name, so AvaiableAnimations entries must
			// match the clip names.
			caster.SendMessage("DoSkill", skillAnimation.ToString());
			/* If we are dealing directly with the player GO Animation we need to inform the player GO */
			caster.SendMessage("YieldFromSkillToWalk", GetTotalWaitTime());
		}

		// The coroutine runs on this skill's object, so deactivating that object stops the skill
		// mid-way.
		StartCoroutine(StartSkill(caster, sourcePos, sourceRot, dir));
	}
	/* Sets the wait time and executes the skill */
	public virtual IEnumerator StartSkill(GameObject caster, Vector3 sourcePos, Quaternion sourceRot, Vector3 dir)
	{
		Debug.Log("(Skill:StartSkill) Template");
		float preWaitTime = GetPreWaitTime();

		yield return new WaitForSeconds(preWaitTime);
	}

	/* ALWAYS assumed an animation is attached to the caster GO
	 * AND that we are handling a player skill */
	protected float GetPreWaitTime()
	{
		// With no animation the pre-wait is 0. A 1.2 s clip with a multiplier of 0.5 gives 0.6 s.
		if(casterAnimation != null)
			return casterAnimation[skillAnimation.ToString()].length * preWaitTimeMultiplier;
		return 0.0f;
	}
	/* ALWAYS assumed an animation is attached to the caster GO
	 * AND that we are handling a player skill */
	public float GetTotalWaitTime()
	{
		// SkillController uses this total to block other skills, so it must cover the whole cast.
		return GetPreWaitTime() + postWaitTime;
	}

	/* If we dont pass the level of the skill to this method the level is the one stored in the object itself */
	public float GetSkillDamage()
	{
		return GetSkillDamage(skillLevel, casterStatCtrl);
	}

	public float GetSkillDamage(int level)
	{
		return GetSkillDamage(level, null);
	}

	/// <summary>
	/// Levels are 1-based indexes into Amount. Level 3 with Amount[2] = 30, SkillPower 20 and
	/// multiplier 0.5 gives 30 + 10 = 40.
	/// </summary>
	public float GetSkillDamage(int level, StatController caster)
	{
		/* If the caster has its own defined stat controller take its stats into account to the skill damage */
		if(caster == null)
			return skillDamage.Amount[level - 1];
		return skillDamage.Amount[level - 1] + caster.GetStatValue(StatType.SkillPower) * damageSkillPowerMultiplier;
	}
	
	public DamageInfo GetSkillDamageInfo()
	{
		return GetSkillDamageInfo(skillLevel, casterStatCtrl);
	}
	
	public DamageInfo GetSkillDamageInfo(int level)
	{
		return GetSkillDamageInfo(level, null);
	}

	public DamageInfo GetSkillDamageInfo(int level, StatController caster)
	{
		/* haha DamageInfo constructor to the rescue! */
		return new DamageInfo((int)GetSkillDamage(level, caster), DamageInfo.ATTACK_TYPE.SKILL, pushesBack, skillKillRagForce);
	}

	public float GetManaCost()
	{
		return GetManaCost(skillLevel);
	}

	public float GetManaCost(int level)
	{
		/* Just in case */
		if(level <= 0)
			level = 1;
		return manaCost.Amount[level - 1];
	}

	public float GetSkillDuration()
	{
		return GetSkillDuration(skillLevel);
	}

	public float GetSkillDuration(int level)
	{
		// Also 1-based. skillDuration has MAX_ITEM_LEVEL entries.
		return skillDuration[level - 1];
	}

	/* returns false if caster does not have enough mana */
	protected bool CheckForMana(StatController caster, float manaCost, bool charge)
	{
		/* we do not check if Skill has usesMana true or not, thats up to itself */ 
		if(caster.GetStatValue(StatType.Mana) < manaCost)
			return false;
		/* see if we need to charge for the mana or just check */
		if(charge)
			caster.AddStatValue(StatType.Mana, -manaCost);
		/* (has more mana than the manacost) */
		return true;
	}

	/* Converts the boolean value of activate into the acutual function in ParticleSystem.[Start/Stop] */
	protected void ActivateEffects(Transform[] effects)
	{
		ActivateEffects(effects, true, null);
	}
	
	protected void ActivateEffects(Transform[] effects, bool activate)
	{
		ActivateEffects(effects, activate, null);
	}
	
	protected void ActivateEffects(Transform[] effects, Transform target)
	{
		ActivateEffects(effects, true, target);
	}
	
	protected void ActivateEffects(Transform[] effects, bool activate, Transform target)
	{
		// A target moves every effect onto it first. Effects with a ParticleSystem are played or
		// stopped, and all others are activated or deactivated.
		for(int i = 0; i < effects.Length; i++) {
			if(target != null) effects[i].position = target.position;
			if(effects[i].GetComponent<ParticleSystem>() != null) {
				if(activate) effects[i].GetComponent<ParticleSystem>().Play();
				else { effects[i].GetComponent<ParticleSystem>().Stop(); }
			}
			else { 
				if(activate) effects[i].gameObject.SetActive(true);
				else { effects[i].gameObject.SetActive(false); }
			}
		}
	}

	protected void PlayAudioSources(AudioSource[] sources)
	{
		PlayAudioSources(sources, true);
	}

	protected void PlayAudioSources(AudioSource[] sources, bool play)
	{
		foreach(AudioSource source in sources) {
			if(play)
				source.Play();
			else
				source.Stop();
		}
	}


	/* Allow to play and stop AudioSources and also to activate and deactivate GameObjects based on the audio
	 * effects/audiogameobject path on the gameobject prefab */
	protected AudioSource[] FindAudioSources(string location)
	{
		// The prefab must have an "Audio" child holding the given path.
		return this.transform.FindChild("Audio").FindChild(location).GetComponentsInChildren<AudioSource>();
	}

	protected Skill[] FindAuxSkills(string location)
	{
		// Same layout rule under an "AuxSkill" child.
		return this.transform.FindChild("AuxSkill").FindChild(location).GetComponentsInChildren<Skill>();
	}
}
