using System.Linq;
using UnityEngine;
using Xunit;

public class SkillTests : Scene
{
	private readonly GameObject player, camera, enemy;
	private readonly StatController stats;
	private readonly SkillController controller;

	/* The player at the origin with its shield one unit ahead, mana 100 and skill power 20; an enemy at z = 5 */
	public SkillTests()
	{
		// The area test reads this object's position, which moves away from the origin after a
		// cast and returns to it once the area ends.
		camera = Make("_Main Camera");
		camera.AddComponent<CameraShake>();
		player = Make("Player");
		player.tag = "Player";
		// The Recorder on the player lets the projectile test check that only one message reached
		// it.
		player.AddComponent<Recorder>();
		stats = player.AddComponent<StatController>();
		stats.baseValues[(int)StatType.Mana] = 100;
		stats.baseValues[(int)StatType.SkillPower] = 20;
		controller = player.AddComponent<SkillController>();
		controller.playerShield = Make("Shield");
		// Projectiles start at the shield, so the projectile tests expect z = 1 right after a
		// cast.
		controller.playerShield.transform.position = new Vector3(0, 0, 1);
		// Every slot gets a sprite and a Recorder, so the equip test can check sprite names and
		// the Enable and Lock messages even on slots left empty.
		for (int i = 0; i < Constants.MAX_EQUIPPABLE_SKILLS; i++) {
			controller.skillButtons[i] = Make("Button" + i);
			controller.skillButtons[i].AddComponent<UISprite>();
			controller.skillButtons[i].AddComponent<Recorder>();
		}
		// Layer 13 matters: the area test shows an enemy on layer 0 is not hit at the same
		// distance.
		enemy = Enemy(new Vector3(0, 0, 5), 13);
	}

	private GameObject Enemy(Vector3 position, int layer)
	{
		GameObject go = Make("Enemy");
		go.tag = "Enemy";
		go.layer = layer;
		go.transform.position = position;
		go.AddComponent<SphereCollider>();
		go.AddComponent<Recorder>();
		return go;
	}

	/* A skill on its own object with a small collider: damage 30 + skill power x 0.5, mana 10 at level 1 */
	private T Skill<T>(string id) where T : Skill
	{
		GameObject go = Make(id);
		go.AddComponent<SphereCollider>().radius = 0.25f;
		T skill = go.AddComponent<T>();
		skill.skillID = id;
		skill.skillDamage.Amount[0] = 30;
		skill.damageSkillPowerMultiplier = 0.5f;
		skill.manaCost.Amount[0] = 10;
		Frames(1);
		return skill;
	}

	/* Adds 10 skill power at level 1 for one second */
	private SkillSelfBuff Rage()
	{
		SkillSelfBuff rage = Skill<SkillSelfBuff>("SKILL_RAGE");
		rage.casterBuffs = new[] { new StatModifierByLevel(StatType.SkillPower, StatModifierType.Additive, new float[] { 10, 20, 30, 40, 50 }) };
		rage.skillDuration[0] = 1;
		return rage;
	}

	/// <summary>
	/// Equips into slot 0 and presses its button; calling it again re-equips the same slot, as the
	/// distance test does for a second flight.
	/// </summary>
	private void Cast(Skill skill)
	{
		controller.EquipSkill(0, skill);
		player.SendMessage("SkillButton", controller.skillButtons[0]);
	}

	private static Recorder Of(GameObject go) { return go.GetComponent<Recorder>(); }
	private float Mana { get { return stats.GetStatValue(StatType.Mana); } }

	[Fact]
	public void EquippingSetsTheButtonAndEnablesWhatCanBeCast()
	{
		SkillProjectile fireball = Skill<SkillProjectile>("SKILL_FIREBALL");
		SkillSelfBuff rage = Skill<SkillSelfBuff>("SKILL_RAGE");
		// The cost of 500 is above the 100 mana, so slot 1 is equipped but its button ends
		// disabled.
		rage.manaCost.Amount[0] = 500;
		controller.EquipSkill(0, fireball);
		controller.EquipSkill(1, rage);

		Assert.Equal("SKILL_FIREBALL_HUD", controller.skillButtons[0].GetComponent<UISprite>().spriteName);
		// Each EquipSkill refreshes all buttons: the first call gives button 0 Unlock and Enable
		// True and buttons 1 and 2 Enable False; the second gives button 0 Enable True again,
		// button 1 Unlock then Enable False, and button 2 Enable False.
		Assert.Equal(new[] { "Unlock", "Enable True", "Enable True" }, Of(controller.skillButtons[0]).messages);
		Assert.Equal(new[] { "Enable False", "Unlock", "Enable False" }, Of(controller.skillButtons[1]).messages);
		Assert.Equal(new[] { "Enable False", "Enable False" }, Of(controller.skillButtons[2]).messages);
		Assert.Equal(100, Mana);

		controller.UnequipSkill(0);
		Assert.Null(controller.equippedSkills[0]);
		// Skip(3) drops the three messages from equipping.
		Assert.Equal(new[] { "Lock", "Enable False" }, Of(controller.skillButtons[0]).messages.Skip(3));
	}

	[Fact]
	public void TheButtonCastsWhenIdleAndTheManaSuffices()
	{
		SkillProjectile fireball = Skill<SkillProjectile>("SKILL_FIREBALL");
		fireball.maxDistance = 2;
		fireball.postWaitTime = 0.5f;
		Cast(fireball);
		// A press while the skill is running does not cast: mana stays at 90 after the two
		// presses.
		player.SendMessage("SkillButton", controller.skillButtons[0]);
		Assert.Equal(90, Mana);
		Assert.Equal(SkillController.SKILL_STATE.RUNNING, controller.currentState);
		// This PlayerPrefs counter rises once per real cast and is unchanged by the blocked and
		// low-mana presses below.
		Assert.Equal(1, PlayerPrefs.GetInt("PlayEvents.0.0.0"));

		Frames(7);
		Assert.Equal(SkillController.SKILL_STATE.IDLE, controller.currentState);
		player.SendMessage("SkillButton", controller.skillButtons[0]);
		Assert.Equal(80, Mana);
		Assert.Equal(2, PlayerPrefs.GetInt("PlayEvents.0.0.0"));

		Frames(7);
		player.SendMessage("BlockSkills", true);
		Assert.Equal("Enable False", Of(controller.skillButtons[0]).messages.Last());
		player.SendMessage("SkillButton", controller.skillButtons[0]);
		Assert.Equal(80, Mana);
		player.SendMessage("BlockSkills", false);
		stats.AddStatValue(StatType.Mana, -75);
		// With 15 mana the 10-mana fireball still casts, leaving 5.
		player.SendMessage("SkillButton", controller.skillButtons[0]);
		Assert.Equal(5, Mana);
		Assert.Equal(SkillController.SKILL_STATE.IDLE, controller.currentState);
		Assert.Equal(2, PlayerPrefs.GetInt("PlayEvents.0.0.0"));
	}

	[Fact]
	public void TheProjectileFliesFromTheShieldAndHitsTheFirstEnemy()
	{
		SkillProjectile fireball = Skill<SkillProjectile>("SKILL_FIREBALL");
		Cast(fireball);
		Assert.Equal(1, fireball.transform.position.z);
		Frames(2);
		Assert.Equal(2, fireball.transform.position.z, 3);
		Assert.False(fireball.IsReady(stats, false));

		Frames(5);
		Assert.Single(Of(enemy).hitTimes);
		// 40 is the base 30 plus skill power 20 times 0.5.
		Assert.Equal(40, Of(enemy).lastHit.damage);
		Assert.True(fireball.IsReady(stats, false));

		// Casting with the enemy as caster makes it the one that receives "DoSkill walk".
		fireball.DoSkill(enemy);
		Assert.Equal(enemy, fireball.caster);
		Assert.Equal("DoSkill walk", Of(enemy).messages.Single());
		Assert.Single(Of(player).messages);
	}

	[Fact]
	public void TheProjectileStopsAtItsDistanceOrDuration()
	{
		SkillProjectile fireball = Skill<SkillProjectile>("SKILL_FIREBALL");
		fireball.maxDistance = 2;
		Cast(fireball);
		Frames(6);
		// The flight stops 2 units past the shield at z = 3, short of the enemy at z = 5.
		Assert.Equal(3, fireball.transform.position.z, 3);
		Assert.True(fireball.IsReady(stats, false));

		fireball.maxDistance = 0;
		fireball.limitByDuration = true;
		fireball.skillDuration[0] = 0.3f;
		Cast(fireball);
		Frames(4, 0.25f);
		// 3.5 is 2.5 units from the shield; at the 5 units per second seen in the projectile test
		// that is two 0.25 s frames, so the 0.3 s limit takes effect at the end of a frame.
		Assert.Equal(3.5f, fireball.transform.position.z, 3);
		Assert.True(fireball.IsReady(stats, false));
		Assert.Empty(Of(enemy).hitTimes);
	}

	[Fact]
	public void AProjectileWithAreaDamageCastsItAtTheHitPoint()
	{
		SkillAreaDamage blast = Skill<SkillAreaDamage>("SKILL_EARTHQUAKE");
		blast.areaIncrease = 1;
		blast.areaMaxSize = 1;
		blast.skillDamage.Amount[0] = 15;
		SkillProjectile fireball = Skill<SkillProjectile>("SKILL_FIREBALL");
		fireball.causesAreaDamageOnHit = true;
		fireball.hitAuxSkill = blast;
		Cast(fireball);
		Frames(8);

		Assert.NotEmpty(Of(enemy).hitTimes);
		// The hit carries the area skill's 15, not the fireball's damage.
		Assert.Equal(15, Of(enemy).lastHit.damage);
		// The force point is the enemy's z of 5, where the fireball struck.
		Assert.Equal(5, Of(enemy).lastHit.forcePoint.z, 3);
	}

	[Fact]
	public void TheAreaGrowsHitsEnemiesOnItsLayerAndShakesTheCamera()
	{
		SkillAreaDamage quake = Skill<SkillAreaDamage>("SKILL_EARTHQUAKE");
		quake.areaIncrease = 1;
		quake.areaMaxSize = 3;
		// At 2.5 units the enemy lies inside the area's maximum size of 3; the one at the same
		// distance on layer 0 and the enemy at z = 5 stay unhit.
		GameObject near = Enemy(new Vector3(2.5f, 0, 1), 13);
		GameObject otherLayer = Enemy(new Vector3(-2.5f, 0, 1), 0);
		Cast(quake);
		Frames(1);
		Assert.NotEqual(0, Vector3.Distance(camera.transform.position, Vector3.zero));
		Assert.False(quake.IsReady(stats, false));

		Frames(5);
		Assert.Single(Of(near).hitTimes);
		Assert.Equal(1, Of(near).lastHit.forcePoint.z);
		Assert.Empty(Of(otherLayer).hitTimes);
		Assert.Empty(Of(enemy).hitTimes);
		Assert.True(quake.IsReady(stats, false));
		Assert.Equal(0, Vector3.Distance(camera.transform.position, Vector3.zero));
	}

	[Fact]
	public void HitAllStrikesTheBossThenEachActiveEnemy()
	{
		SkillHitAll storm = Skill<SkillHitAll>("SKILL_THUNDERSTORM");
		storm.intervalBetweenHits = 0.5f;
		GameObject boss = Enemy(new Vector3(0, 0, 20), 13);
		GameObject gone = Enemy(new Vector3(0, 0, 30), 13);
		GameObject last = Enemy(new Vector3(0, 0, 40), 13);
		gone.SetActive(false);
		// The inactive enemy is passed in with the others, so the test checks it is skipped rather
		// than missing from the list.
		player.SendMessage("EnemiesReceiver", new[] { enemy, gone, last });
		player.SendMessage("BossReceiver", boss);
		float start = Time.time;
		Cast(storm);
		Frames(4, 0.25f);
		Assert.False(storm.IsReady(stats, false));

		Frames(6, 0.25f);
		// The boss is struck first, 0.75 s after the cast, then each active enemy follows 0.5 s
		// after the previous hit, at 1.25 and 1.75.
		Assert.Equal(0.75f, Of(boss).hitTimes.Single() - start, 3);
		Assert.Equal(1.25f, Of(enemy).hitTimes.Single() - start, 3);
		Assert.Equal(1.75f, Of(last).hitTimes.Single() - start, 3);
		Assert.Empty(Of(gone).hitTimes);
		Assert.True(storm.IsReady(stats, false));
	}

	[Fact]
	public void TheSelfBuffLastsTheLevelsDuration()
	{
		SkillSelfBuff rage = Rage();
		Cast(rage);
		Frames(1, 0.25f);
		// 30 is the base 20 plus the level-1 buff of 10.
		Assert.Equal(30, stats.GetStatValue(StatType.SkillPower));
		Assert.False(rage.IsReady(stats, false));

		Frames(4, 0.25f);
		// After 1.25 s the one-second buff has ended and skill power is back to 20.
		Assert.Equal(20, stats.GetStatValue(StatType.SkillPower));
		Assert.True(rage.IsReady(stats, false));
	}

	[Fact]
	public void ASelfBuffAppliedOnHitCountsThatFramesHits()
	{
		SkillSelfBuff rage = Rage();
		rage.applyOnHit = true;
		Cast(rage);
		Frames(1, 0.25f);
		Assert.Equal(20, stats.GetStatValue(StatType.SkillPower));

		player.SendMessage("EnemyHasBeenHit");
		player.SendMessage("EnemyHasBeenHit");
		Frames(2, 0.25f);
		// Two hits in one frame give 20 + 2 × 10 = 40.
		Assert.Equal(40, stats.GetStatValue(StatType.SkillPower));
	}

	[Fact]
	public void NumbersFollowTheLevel()
	{
		SkillProjectile fireball = Skill<SkillProjectile>("SKILL_FIREBALL");
		fireball.skillDamage.Amount[2] = 50;
		fireball.manaCost.Amount[2] = 30;
		fireball.skillDuration[1] = 2;
		// Before casting the damage is the base 30 without the skill-power bonus; after casting it
		// is 40.
		Assert.Equal(30, fireball.GetSkillDamage());
		Cast(fireball);
		Assert.Equal(40, fireball.GetSkillDamage());
		// The level argument is one-based: level 3 reads index 2.
		Assert.Equal(50, fireball.GetSkillDamage(3));
		Assert.Equal(10, fireball.GetManaCost(0));
		Assert.Equal(2, fireball.GetSkillDuration(2));

		// Levels 6 and 0 are rejected with a log line and leave the level at 1.
		Assert.Contains("Skill level outside required range", Logged(() => fireball.SetSkillLevel(6)));
		Assert.Equal(1, fireball.skillLevel);
		Assert.Contains("Skill level outside required range", Logged(() => fireball.SetSkillLevel(0)));
		Assert.Equal(40, fireball.GetSkillDamage());
		fireball.SetSkillLevel(3);
		Assert.Equal(30, fireball.GetManaCost());
	}

	[Fact]
	public void StatModifiersApplyLastAndKeepValuesInRange()
	{
		stats.AddModifier(new StatModifier { type = StatType.Mana, modifierType = StatModifierType.Instant, amount = -30 });
		Assert.Equal(70, Mana);
		stats.AddModifier(new StatModifier { type = StatType.Mana, modifierType = StatModifierType.Instant, amount = 500 });
		// Instant changes clamp to the range: +500 stops at the maximum of 100, and −1000 at 0.
		Assert.Equal(100, Mana);
		stats.AddStatValue(StatType.Mana, -1000);
		Assert.Equal(0, Mana);

		stats.AddModifier(new StatModifier { type = StatType.SkillPower, modifierType = StatModifierType.Additive, amount = 5, duration = 0.5f });
		stats.AddModifier(new StatModifier { type = StatType.Mana, modifierType = StatModifierType.AdditiveMaxValue, amount = 50, duration = 0.5f });
		stats.AddModifier(new StatModifier { type = StatType.Mana, modifierType = StatModifierType.AdditivePerSecond, amount = -40, duration = 0.5f });
		stats.AddStatValue(StatType.Mana, 200);
		Assert.Equal(150, Mana);
		Assert.Equal(25, stats.GetStatValue(StatType.SkillPower));

		Frames(1, 0.25f);
		// The maximum is 150 while its modifier lasts; −40 per second takes 10 per 0.25 s frame,
		// giving 140 and then 130, and when the 0.5 s modifiers end mana is held at the restored
		// maximum of 100 and skill power returns to 20.
		Assert.Equal(140, Mana);
		Frames(2, 0.25f);
		Assert.Equal(100, Mana);
		Assert.Equal(20, stats.GetStatValue(StatType.SkillPower));
	}
}
