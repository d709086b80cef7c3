using UnityEngine;
using System.Collections;

/// <summary>
/// The projectile flies along its local forward until it hits something, runs out of time or
/// reaches maxDistance.
/// </summary>
public class SkillProjectile : Skill
{
	protected enum PROJECTILE_STATE {
		IDLE, LAUNCH, TRAVEL, HIT
	}
	protected PROJECTILE_STATE projectileState;

	/* Values */
	public float projectileSpeed = 10.0f;
	public bool limitByDuration;
	public float maxDistance;
	protected float travelledDist;

	public bool causesAreaDamageOnHit;
	
	/* Collider of the skill */
	protected Collider collider;
	
	/* Start effects: looped and not looped */
	public Transform[] launchEffects = new Transform[] { };
	public AudioSource[] launchAudio = new AudioSource[] { };
	public Transform[] travelEffects = new Transform[] { };
	public AudioSource[] travelAudio = new AudioSource[] { };
	
	/* Hit effects */
	public Transform[] hitEffects = new Transform[] { };
	public AudioSource[] hitAudio = new AudioSource[] { };

	public Skill launchAuxSkill;
	public Skill travelAuxSkill;
	public Skill hitAuxSkill;


	// Use this for initialization
	void Start () {
		this.collider = gameObject.GetComponent<Collider>();

		DisableProjectile();
	}

	public override bool IsReady (StatController casterSC, bool chargeForMana)
	{
		if(projectileState != PROJECTILE_STATE.IDLE) return false;
		return base.IsReady(casterSC, chargeForMana);
	}

	/* Sets the wait time and executes the skill */
	public override IEnumerator StartSkill (GameObject caster, Vector3 sourcePos, Quaternion sourceRot, Vector3 dir)
	{	
		/* Set the starting position and the skill in LAUNCHING state */
		/* Except for the 1st time it is not IDLE, because the coroute only is interrupted once the skill is enabled */
		projectileState = PROJECTILE_STATE.LAUNCH;
		
		// Unlike the other skills, the position is set before the cast wait.
		transform.position = sourcePos;
		transform.rotation = sourceRot;
		transform.Translate(dir);
		
		yield return new WaitForSeconds(GetPreWaitTime());
		
		StartCoroutine(StartSkillProjectile());
		/* Skill launched, set it in an air mode, so SendSkill cant reuse it */
		projectileState = PROJECTILE_STATE.TRAVEL;
		
		/* Set the collider for the Skill */
		collider.enabled = true;
		/* Time the effect lasts in the air if is time limited */		
		travelledDist = 0;
		timeStart = Time.time;
	}

	public virtual IEnumerator StartSkillProjectile()
	{
		ActivateEffects(launchEffects);
		PlayAudioSources(launchAudio);
		
		ActivateEffects(travelEffects);
		PlayAudioSources(travelAudio);
		yield break;
	}


	// Update is called once per frame
	void Update()
	{
		/* If the projectile is flying through the air and its gone beyond its wettest dream coordinates */
	  	if(projectileState == PROJECTILE_STATE.TRAVEL) {
			// The time limit applies only with limitByDuration. A maxDistance of 0 means no
			// distance limit.
			if((limitByDuration && (Time.time - timeStart) > GetSkillDuration()) 
				|| (maxDistance > 0 && travelledDist >= maxDistance))
				DisableProjectile();
			else {
				/* Move it forward as defined by its speed */
				Vector3 moveBy = Vector3.forward * projectileSpeed * Time.deltaTime;
				travelledDist += Vector3.Distance(Vector3.zero, moveBy);
				transform.Translate(moveBy);
			}
		}
		
	}
	
	private void OnTriggerEnter(Collider other)
	{
		/* As long as we are in the air and the collider colides with the floor or with
		 * any other GO that is not the player or another skill */
		if(projectileState == PROJECTILE_STATE.TRAVEL &&
		   other.gameObject.tag != "Player" && other.gameObject.tag != "PlayerShield"
		   && other.gameObject.tag != "PlayerSword" && other.gameObject.tag != "LogicCollider")
		{
			// HIT stops any further trigger from counting, so a projectile hits only once.
			projectileState = PROJECTILE_STATE.HIT;

			/* Cause hit with area damage */
			if(causesAreaDamageOnHit)
			{	
				// hitAuxSkill must be set when causesAreaDamageOnHit is on. Passing this object as
				// caster makes the area an auxiliary skill.
				hitAuxSkill.DoSkill(gameObject, transform.position, transform.rotation);
				DisableProjectile();
			}
			/* Hit single target */
			else
				StartCoroutine(OnSkillHit(other));
		}
	}
	
	public virtual IEnumerator OnSkillHit(Collider hitObject)
	{
		hitObject.SendMessage("Hit", GetSkillDamageInfo(), SendMessageOptions.DontRequireReceiver);
		/* Stop what was already playing, start the hit related effects and sounds */
		ActivateEffects(travelEffects, false);
		PlayAudioSources(travelAudio, false);
		
		ActivateEffects(hitEffects);
		PlayAudioSources(hitAudio);

		/* So it doesnt disable before showing the effects */
		yield return new WaitForSeconds(0);
		DisableProjectile();
	}
	
	protected void DisableProjectile()
	{
		ActivateEffects(launchEffects, false);
		ActivateEffects(travelEffects, false);
		ActivateEffects(hitEffects, false);
		PlayAudioSources(launchAudio, false);
		PlayAudioSources(travelAudio, false);
		collider.enabled = false;
		// IDLE lets IsReady accept the projectile again.
		projectileState = PROJECTILE_STATE.IDLE;
	}
}
