/*
 * Holds only an inspector-editable key string and has no behaviour.
 */
using UnityEngine;

public class AchievementsManagerTest : MonoBehaviour {

	public string key;
}
