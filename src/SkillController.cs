using UnityEngine;

/* This script controls the actual execution of skills, for CD and button comfirmation */
/* stat modifiers for skills are handled by Skill Controller.cs */
public class SkillController : MonoBehaviour
{
       /* when adding new animations add them here */
       public enum AvaiableAnimations { walk, run, jump,
               attack1, attack2, attack3, attack4, attack5, attack6, attack7,
               idle, idle1, idle2,
               defence1,
               hit1, hit2, hit3,
               death1,
               magic};

       /// <summary>
       /// RUNNING blocks every skill until skillRunningTime counts down to zero.
       /// </summary>
       public enum SKILL_STATE { IDLE, RUNNING };
       public SKILL_STATE currentState;

       public float skillRunningTime;

       public Skill[] equippedSkills = new Skill[Constants.MAX_EQUIPPABLE_SKILLS];
       public GameObject[] skillButtons = new GameObject[Constants.MAX_EQUIPPABLE_SKILLS];

       public GameObject playerShield;

       public GameObject[] enemies = new GameObject[] { };
       public GameObject boss;
       public int enemiesHit;

       private StatController playerStatCtrl;

	private bool skillsBlocked = false;

       void Start()
       {
          playerStatCtrl = gameObject.GetComponent<StatController>();
          currentState = SKILL_STATE.IDLE;
       }

       void Update()
       {
               if (currentState == SKILL_STATE.RUNNING) {

                       if (skillRunningTime > 0) {
                               skillRunningTime -= Time.deltaTime;
                       }
                       else {
                               /* Set it up for the next one! */
                               currentState = SKILL_STATE.IDLE;
                       }
               }
       }

	/// <summary>
	/// The hit count is cleared after all Updates have read it, so it only ever holds this frame's
	/// hits.
	/// </summary>
	void LateUpdate()
	{
		enemiesHit = 0;
	}
       /// <summary>
       /// Reached by message from a button. The button is matched to its slot by reference.
       /// </summary>
       private void SkillButton(GameObject button) {
               for(int i = 0; i < Constants.MAX_EQUIPPABLE_SKILLS; i++) {
                       if (button == skillButtons[i])
                               ExecuteSkill(i);
               }
       }
       
       /// <summary>
       /// The block and idle checks come first, and &amp;&amp; short-circuits, so mana is charged only
       /// when skills are not blocked and no skill is running. The slot must hold a skill.
       /// </summary>
       private void ExecuteSkill(int slot) {
          /* Go here when a skill button has been sent by button. make sure the hero isnt already using one,
           * attached the animation, play it, disable cooldown. */
          if (!skillsBlocked && (currentState == SKILL_STATE.IDLE) &&
              equippedSkills[slot].IsReady(playerStatCtrl)) {
                       /* Execute the skill */
               		equippedSkills[slot].DoSkill(gameObject, playerShield.transform.position, transform.rotation);
                       /* Delay the next skills for the time it takes to set up and complete this one's animation */
                       skillRunningTime = equippedSkills[slot].GetTotalWaitTime();

                       currentState = SKILL_STATE.RUNNING;

				// Records one use of this skill, keyed by its item index.
				PlayEvents.IncrementItemEvent(
				                              (int)ITEMEVENTDATA.SKILLS,
							      DemonsUtils.GetItemIndex(equippedSkills[slot].skillID),
							      0,
							      1);

          }
       }

       /* Skills are equiped when the player loads */
       public void EquipSkill(int slot, Skill skill)
       {
               equippedSkills[slot] = skill;
               SetSkillButtonImage(slot, skill.skillID);
               EnableSkillButton(slot, true);
       }

       /* Should not happen but in case we unequip a skill */
       public void UnequipSkill(int slot)
       {
               equippedSkills[slot] = null;
               EnableSkillButton(slot, false);
       }

       private void SetSkillButtonImage(int slot, string skillID)
       {
               /* The corret HUD image is automatically selected with the skillID + _HUD */
               skillButtons[slot].GetComponentInChildren<UISprite>().spriteName = skillID + "_HUD";
       }

       /* Modifies the UI elements that allow to select a skill, by enabling them or not  */
       private void EnableSkillButton(int buttonSlot, bool enable)
       {
               string message = string.Empty;
               if(enable) message = "Unlock"; else message = "Lock";

               // The button must handle "Lock" and "Unlock" messages.
               skillButtons[buttonSlot].SendMessage(message);
               CheckSkillButtons();
       }

       /* Modifies the buttons in various situations: when a skill is given to the active skil button,
        * when the player collapses the buttons are all disabled, etc */
       private void CheckSkillButtons()
       {
               for (int i = 0; i < Constants.MAX_EQUIPPABLE_SKILLS; i++) {
                       // A button is clickable only when skills are not blocked, none is running,
                       // the slot is filled and there is enough mana. IsReady is called here
                       // without charging.
                       bool click = false;
                       if (!skillsBlocked &&
                           currentState == SKILL_STATE.IDLE &&
                           equippedSkills[i] != null &&
                           equippedSkills[i].IsReady(playerStatCtrl, false))
                               click = true;
                       skillButtons[i].SendMessage("Enable", click);
               }
       }

	/// <summary>
	/// Receivers are reached by SendMessage from elsewhere. HitAll reads these fields when a cast
	/// starts.
	/// </summary>
	private void EnemiesReceiver(GameObject[] enemies)
	{
		this.enemies = enemies;
	}

	private void BossReceiver(GameObject boss)
	{
		this.boss = boss;
	}
	
	private void BossRemover()
	{
		boss = null;
	}

	/* Used for adding to the range number for skills that exterminate all hit enemies within their range */
	private void EnemyHasBeenHit()
	{
		enemiesHit++;
	}

	private void BlockSkills(bool block)
	{
		skillsBlocked = block;
		CheckSkillButtons();
	}
}
