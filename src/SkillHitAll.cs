/*
 * Strikes the boss and then each listed enemy in turn with the same damage, moving the skill
 * object onto each target as it hits. StartSkill takes the enemy array and the boss held by
 * SkillController before the pre-wait, plays the start effects, and waits intervalBetweenHits
 * before each hit. After the last target and a half-second pause, disableHitAll stops all effects
 * and audio and returns to IDLE, which IsReady requires.
 */
using UnityEngine;
using System.Collections;

public class SkillHitAll : Skill 
{

	protected enum HITALL_STATE
	{
		IDLE, START, HITTING
	}
	
	protected HITALL_STATE hitAllState;

	public float intervalBetweenHits;
	public Transform positionOverride;

	public Transform[] startEffects = new Transform[] { };
	public AudioSource[] startAudio = new AudioSource[] { };
	public Transform[] hitEffects = new Transform[] { };
	public AudioSource[] hitAudio = new AudioSource[] { };

	/* If the skill must hit one by one all enemies on the screen */
	protected GameObject[] targets = new GameObject[] { };

	// Use this for initialization
	void Start ()
	{
		disableHitAll();
	}

	/* Sets the wait time and executes the skill */
	public override IEnumerator StartSkill (GameObject caster, Vector3 sourcePos, Quaternion sourceRot, Vector3 dir)
	{
		// SkillController's receiver replaces its whole array, so a later list does not change the
		// targets of this cast.
		targets = playerSkillCtrl.enemies;
		GameObject boss = playerSkillCtrl.boss;
	
		yield return new WaitForSeconds(GetPreWaitTime());

		hitAllState = HITALL_STATE.START;

		if(positionOverride != null)
			transform.position = positionOverride.position;
		else
			transform.position = sourcePos;
		transform.rotation = sourceRot;
		transform.Translate(dir);
		ActivateEffects(startEffects);
		PlayAudioSources(startAudio);
	
		hitAllState = HITALL_STATE.HITTING;

		if(boss != null)
		{
			yield return new WaitForSeconds(intervalBetweenHits);
			
			if(boss != null && boss.activeSelf)
			{
				transform.position = boss.transform.position;
				ActivateEffects(hitEffects);
				PlayAudioSources(hitAudio);
				boss.SendMessage("Hit", GetSkillDamageInfo());
			}
		}

		for(int i = 0; i < targets.Length; i++) {

			// Missing or inactive targets are skipped with no wait. Each target is checked again
			// after the wait because it may have been removed in the meantime. Example: an
			// interval of 0.3 with a boss and three active enemies gives 1.2 s of hits, plus the
			// 0.5 s pause at the end.
			if(targets[i] != null && targets[i].activeSelf)
			{
				yield return new WaitForSeconds(intervalBetweenHits);
				
				if(targets[i] != null && targets[i].activeSelf)
				{
					transform.position = targets[i].transform.position;
					ActivateEffects(hitEffects);
					PlayAudioSources(hitAudio);
					targets[i].SendMessage("Hit", GetSkillDamageInfo());
				}
			}
		}
		yield return new WaitForSeconds(0.5f);
		disableHitAll();
	}

	public override bool IsReady (StatController casterSC, bool chargeForMana)
	{
		if(hitAllState != HITALL_STATE.IDLE) return false;
		if(!usesMana) return true;
		return CheckForMana(casterSC, GetManaCost(), chargeForMana);
	}
	
	private void disableHitAll()
	{
		ActivateEffects(startEffects, false);
		PlayAudioSources(startAudio, false);
		ActivateEffects(hitEffects, false);
		PlayAudioSources(hitAudio, false);
		hitAllState = HITALL_STATE.IDLE;
	}
}
