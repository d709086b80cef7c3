/*
 * Runs an area attack that grows from a point and damages enemies while it is active. DoSkill
 * starts StartSkill, which goes through ANIM, waits the pre-wait, enables the collider, enters
 * START, plays the start effects and records timeStart. Update then grows radius every frame until
 * areaMaxSize or the skill duration is reached, and DisableAreaDamage returns to IDLE. Enemies are
 * hit through trigger contacts and, once radius reaches areaMaxSize, through an overlap query fed
 * into OnTriggerEnter. Each hit runs OnSkillHit.
 */
using UnityEngine;
using System.Collections;

public class SkillAreaDamage : Skill 
{

	protected enum SKILLAREADAMAGE_STATE
	{
		IDLE, ANIM, START
	}
	
	protected SKILLAREADAMAGE_STATE skillAreaState;
	
	private float radius;
	public float areaMaxSize;
	
	public float areaIncrease;
	public bool cameraShakeAtTheEnd = true;
	public float cameraShakeMagnitude = 0.5f;

	public Transform positionOverride;

	public Transform[] startEffects = new Transform[] { };
	public AudioSource[] startAudio = new AudioSource[] { };
	public Transform[] hitEffects = new Transform[] { };
	public AudioSource[] hitAudio = new AudioSource[] { };

	protected int enemiesHit;

	protected Collider collider;
	protected CharacterController character;

	// Use this for initialization
	void Start ()
	{
		this.collider = GetComponent<Collider>();
	
		// The skill starts IDLE with its collider off, so nothing is hit before a cast.
		DisableAreaDamage();
	}

	public override bool IsReady (StatController casterSC, bool chargeForMana)
	{
		// Only IDLE passes, so a cast cannot begin again while the previous one is waiting or
		// expanding.
		if(skillAreaState != SKILLAREADAMAGE_STATE.IDLE) return false;
		return base.IsReady(casterSC, chargeForMana);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(skillAreaState == SKILLAREADAMAGE_STATE.START) {
			// A zero areaMaxSize or a zero duration turns that limit off. Growth is per frame and
			// is not scaled by time. Example: with areaIncrease 0.5 and areaMaxSize 2, radius
			// reaches 2 on the fourth START frame, which runs the overlap query, and the fifth
			// frame disables the skill.
			if((areaMaxSize > 0 && radius >= areaMaxSize) 
			   || (GetSkillDuration() > 0 && (Time.time - timeStart) >= GetSkillDuration()))
				DisableAreaDamage();
			else {
				/* We only expand it until we reach the max size and then we disable */
				radius = radius + areaIncrease;
				if(areaMaxSize > 0 && radius >= areaMaxSize)
				{
					// Colliders within areaMaxSize on this layer mask go to OnTriggerEnter, so
					// they pass the same tag and state check as trigger contacts.
					Collider[] cols = Physics.OverlapSphere(transform.position, areaMaxSize, 8192);
					foreach(Collider col in cols)
						this.OnTriggerEnter(col);
				}
			}
			/* Off to the scene! */
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		Debug.Log("(SkillAreaDamage:OnTriggerEnter) other Enemy:" + other.gameObject.name, other.transform);
		if(skillAreaState == SKILLAREADAMAGE_STATE.START && other.gameObject.tag == "Enemy")
		{
			Debug.Log("(SkillAreaDamage:OnTriggerEnter) other Enemy:" + other.gameObject.name, other.transform);
			enemiesHit++;
			StartCoroutine(OnSkillHit(other));
		}
	}
	public virtual IEnumerator OnSkillHit(Collider other)
	{
		DamageInfo info = GetSkillDamageInfo();
		// The area center becomes the force point of the hit.
		info.forcePoint = transform.position;
		other.SendMessage("Hit", info, SendMessageOptions.DontRequireReceiver);
		ActivateEffects(hitEffects);
		PlayAudioSources(hitAudio);
		yield return null;
	}

	/* Sets the wait time and executes the skill */
	public override IEnumerator StartSkill (GameObject caster, Vector3 sourcePos, Quaternion sourceRot, Vector3 dir)
	{
		skillAreaState = SKILLAREADAMAGE_STATE.ANIM;

		yield return new WaitForSeconds(GetPreWaitTime());

		if(positionOverride != null)
			transform.position = positionOverride.position;
		else
			transform.position = sourcePos;
		transform.rotation = sourceRot;
		transform.Translate(dir);
		
		this.collider.enabled = true;
		skillAreaState = SKILLAREADAMAGE_STATE.START;
		
		ActivateEffects(startEffects);
		PlayAudioSources(startAudio);
		if(cameraShakeAtTheEnd)
			CameraShake.instance.Shake(cameraShakeMagnitude, 0.5f);

		this.timeStart = Time.time;
		this.enemiesHit = 0;
	}
	
	protected void DisableAreaDamage()
	{
		ActivateEffects(startEffects, false);
		ActivateEffects(hitEffects, false);
		collider.enabled = false;
		radius = 0;
		skillAreaState = SKILLAREADAMAGE_STATE.IDLE;
	}
	
}
