/*
 * Applies stat buffs to the caster for the skill duration while its effects follow the caster.
 * StartSkill plays the start effects at the caster and waits the pre-wait before becoming ACTIVE.
 * It then adds every caster buff at once, unless applyOnHit leaves that to Update. After
 * GetSkillDuration it calls DisableSelfBuff, which stops the active effects and audio. Each
 * modifier uses the entry for the current level and lasts for the skill duration.
 */
using UnityEngine;
using System.Collections;

public class SkillSelfBuff : Skill {
	
	protected enum BUFF_STATE
	{
		INACTIVE, START, ACTIVE
	}
	
	protected BUFF_STATE buffState;

	public bool applyOnHit;

	public Transform positionOverride;
	
	/* Start effects: looped and not looped */
	public Transform[] startEffects = new Transform[] { };
	public AudioSource[] startAudio = new AudioSource[] { };
	public Transform[] activeEffects = new Transform[] { };
	public AudioSource[] activeAudio = new AudioSource[] { };
	
	// Use this for initialization
	void Start ()
	{
		DisableSelfBuff();
	}

	// Update is called once per frame
	void Update () {
		if(buffState == BUFF_STATE.ACTIVE)
		{
			if(positionOverride != null)
				transform.position = positionOverride.position;
			else
				transform.position = caster.transform.position;

			if(this.applyOnHit && this.casterBuffs != null)
			{

				// SkillController resets enemiesHit in each LateUpdate, so this adds every buff
				// once for each enemy counted in the current frame. Two hits with three buffs add
				// six modifiers.
				for(int i = 0; i < playerSkillCtrl.enemiesHit; i++) {
					for(int j = 0; j < this.casterBuffs.Length; j++) {
						casterStatCtrl.AddModifier(casterBuffs[j].TransformToStatModifier(skillLevel - 1, GetSkillDuration()));
					}
				}
			}
			/* Self buffs perform their acion elsewhere */
		}
	}
	
	public override bool IsReady (StatController casterSC, bool chargeForMana)
	{
		// Only ACTIVE blocks a new cast; START and INACTIVE go on to the mana check.
		if(buffState == BUFF_STATE.ACTIVE) return false;
		return base.IsReady(casterSC, chargeForMana);
	}

	/* Sets the wait time and executes the skill */
	public override IEnumerator StartSkill (GameObject caster, Vector3 sourcePos, Quaternion sourceRot, Vector3 dir)
	{
		Debug.Log("(SkillSelfBuff:StartSkill) Template");

		buffState = BUFF_STATE.START;
		if(positionOverride != null)
			transform.position = positionOverride.position;
		else
			transform.position = sourcePos;
		transform.rotation = sourceRot;
		transform.Translate(dir);
		// Each start effect is moved to the caster's position before it plays.
		ActivateEffects(startEffects, caster.transform);
		PlayAudioSources(startAudio);

		yield return new WaitForSeconds(GetPreWaitTime());

		buffState = BUFF_STATE.ACTIVE;

		/* Place any stat buffs on load */
		if(!this.applyOnHit && this.casterBuffs != null) {
			for(int i = 0; i < this.casterBuffs.Length; i++)
				casterStatCtrl.AddModifier(casterBuffs[i].TransformToStatModifier(skillLevel - 1, GetSkillDuration()));
		}

		ActivateEffects(activeEffects);
		PlayAudioSources(activeAudio);
		yield return new WaitForSeconds(GetSkillDuration());

		DisableSelfBuff();
	}

	
	private void DisableSelfBuff()
	{
		ActivateEffects(activeEffects, false);
		PlayAudioSources(activeAudio, false);
		buffState = BUFF_STATE.INACTIVE;
	}
}
