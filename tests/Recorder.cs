using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene content for the tests: records the messages that enemies, skill buttons and the player get.
/// </summary>
public class Recorder : MonoBehaviour
{
	public readonly List<string> messages = new List<string>();
	public readonly List<float> hitTimes = new List<float>();
	public DamageInfo lastHit;

	void Hit(DamageInfo info) { lastHit = info; hitTimes.Add(Time.time); }
	void Enable(bool enable) { messages.Add("Enable " + enable); }
	void Lock() { messages.Add("Lock"); }
	void Unlock() { messages.Add("Unlock"); }
	void DoSkill(string animation) { messages.Add("DoSkill " + animation); }
	void YieldFromSkillToWalk(float seconds) { }
}
