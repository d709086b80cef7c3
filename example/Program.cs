// The start: plays Unity's part. It builds the scene the scripts expect, loads the menu, runs frames,
// and then does once what the game's other parts would do, printing what each gave back.
using Melmera.IAP;
using Prime31;
using Selletix;
using UnityEngine;
using UnityEngine.Purchasing;

// CameraShake records itself as CameraShake.instance in Awake, so this camera is the one that
// shakes.
GameObject camera = new GameObject("_Main Camera");
camera.AddComponent<CameraShake>();

GameObject player = new GameObject("Player") { tag = "Player" };
player.AddComponent<SceneContent>();
StatController stats = player.AddComponent<StatController>();
// Stat values are cloned from baseValues on first use, so these must be set before any stat is
// read; baseValues is also each stat's max, so mana starts full at 100 and stays at or under it
// unless a max modifier is active.
stats.baseValues[(int)StatType.Mana] = 100;
stats.baseValues[(int)StatType.SkillPower] = 20;
SkillController skills = player.AddComponent<SkillController>();
skills.playerShield = new GameObject("Shield") { tag = "PlayerShield" };
skills.playerShield.transform.position = new Vector3(0, 0, 0.5f);
for (int i = 0; i < Constants.MAX_EQUIPPABLE_SKILLS; i++) {
	skills.skillButtons[i] = new GameObject("SkillButton" + i);
	skills.skillButtons[i].AddComponent<UISprite>();
	skills.skillButtons[i].AddComponent<SceneContent>();
}

GameObject fireball = new GameObject("Fireball");
fireball.AddComponent<SphereCollider>().radius = 0.25f;
SkillProjectile projectile = fireball.AddComponent<SkillProjectile>();
projectile.skillID = "SKILL_FIREBALL";
projectile.skillDamage.Amount[0] = 30;
projectile.damageSkillPowerMultiplier = 0.5f;
projectile.manaCost.Amount[0] = 10;
projectile.maxDistance = 10;

GameObject enemy = new GameObject("Imp") { tag = "Enemy", layer = 13 };
enemy.transform.position = new Vector3(0, 0, 4);
enemy.AddComponent<SphereCollider>();
enemy.AddComponent<SceneContent>();

new GameObject("Achievements").AddComponent<AchievementsManager>();
new GameObject("Challenges").AddComponent<ChallengeManager>();
new GameObject("IAP").AddComponent<IAPManager>();
GameObject bazaar = new GameObject("CafeBazaar");
JsonUtility.FromJsonOverwrite("{\"products\":[{\"productId\":\"gem_pack\",\"type\":0},{\"productId\":\"no_ads\",\"type\":1}]}",
	bazaar.AddComponent<CafeBazaarManager>());
bazaar.AddComponent<SelletixPurchases>();
ProductData gems = new ProductData();
JsonUtility.FromJsonOverwrite("{\"m_key\":\"gems_100\",\"m_type\":0,\"m_googleKey\":\"com.game.gems_100\"}", gems);

// The first Tick sends Start to every enabled behaviour on an active object, so the menu load
// below comes after all of them; LoadLevel then sends OnLevelWasLoaded with index 0 when menu_new
// is the first level loaded.
EngineLoop.Tick(0.1f);
Application.LoadLevel("menu_new");
for (int i = 0; i < 5; i++) EngineLoop.Tick(0.1f);

Debug.Log("== Skills");
skills.EquipSkill(0, projectile);
Debug.Log("mana before the cast: " + stats.GetStatValue(StatType.Mana));
player.SendMessage("SkillButton", skills.skillButtons[0]);
Debug.Log("mana after the cast: " + stats.GetStatValue(StatType.Mana));
// Tick is where contacts are checked, so any meeting of the fireball with the Imp at z 4 can only
// be found in these frames.
for (int i = 0; i < 5; i++) EngineLoop.Tick(0.1f);

Debug.Log("== Achievements");
// From here PlayGameServices.isSignedIn reports true, and incrementAchievement adds each id's
// steps into its increments total.
PlayGameServices.signedIn = true;
AchievementsManager.instance.Initialize();
AchievementsManager.instance.AddToKey("MonsterKillCount", 30, true, true);
Debug.Log(AchievementsManager.instance.Debugging());

Debug.Log("== Daily quest");
for (int type = 1; type <= 7; type++) ChallengeManager.instance.AddCount(1000, type);
Debug.Log("CheckProgress: " + ChallengeManager.instance.CheckProgress());
// OnButton closes the popup and runs its button's action, if it was shown with one; GetInstance
// makes a PopUpManager when the scene has none.
PopUpManager.GetInstance().SendMessage("OnButton");
for (int i = 0; i < 3; i++) EngineLoop.Tick(0.1f);
Debug.Log(ChallengeManager.instance.DebugPrint());

Debug.Log("== In-app purchases");
IAPManager.Init(new IProductData[] { gems }, ok => Debug.Log("IAPManager.Init: " + ok));
// UnityPurchasing.paid is never set here, so the UnityPurchasing store answers any purchase it is
// asked for with PaymentDeclined.
IAPManager.PurchaseProduct("gems_100", (ok, purchase) => Debug.Log("PurchaseProduct: " + ok + ", " + (purchase == null ? "no purchase" : purchase.ToString())), null);

Debug.Log("== Cafe Bazaar");
CafeBazaarManager.debug = true;
CafeBazaarManager.instance.purchaseProduct("gem_pack");

Debug.Log("== Demo inventory");
DemoInventory inventory = new GameObject("Inventory").AddComponent<DemoInventory>();
inventory.Fulfill("100.gold.coins");
inventory.Fulfill("200.gold.coins");

/* Scene content: what the game's enemies, buttons and player movement answer */
class SceneContent : MonoBehaviour
{
	void Hit(DamageInfo info) { Debug.Log(gameObject.name + " was hit for " + info.damage); }
	void Enable(bool enable) { Debug.Log(gameObject.name + " enabled: " + enable); }
	/// <summary>
	/// Empty bodies give messages of these names a method to land on.
	/// </summary>
	void Lock() { }
	void Unlock() { }
	void DoSkill(string animation) { }
	void YieldFromSkillToWalk(float seconds) { }
}
