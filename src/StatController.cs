using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The stats of a character. baseValues, indexed by StatType, is both the start and the max of
/// each stat; modifiers other than Instant last their duration.
/// </summary>
public class StatController : MonoBehaviour
{
	public float[] baseValues = new float[(int)StatType.MovementSpeed + 1];

	private float[] m_values;
	private readonly List<StatModifier> m_modifiers = new List<StatModifier>();
	private readonly List<float> m_modifierEnds = new List<float>();

	private float[] Values {
		get {
			if (m_values == null) m_values = (float[])baseValues.Clone();
			return m_values;
		}
	}

	void Update()
	{
		for (int i = 0; i < m_modifiers.Count; i++) {
			if (m_modifiers[i].modifierType == StatModifierType.AdditivePerSecond)
				AddStatValue(m_modifiers[i].type, m_modifiers[i].amount * Time.deltaTime);
		}
		for (int i = m_modifiers.Count - 1; i >= 0; i--) {
			if (Time.time >= m_modifierEnds[i]) {
				m_modifiers.RemoveAt(i);
				m_modifierEnds.RemoveAt(i);
			}
		}
		/* An expired max modifier brings the value back under the max */
		for (int i = 0; i < Values.Length; i++) AddStatValue((StatType)i, 0);
	}

	public float GetStatValue(StatType type)
	{
		return Values[(int)type] + ActiveAmount(type, StatModifierType.Additive);
	}

	public void AddStatValue(StatType type, float amount)
	{
		float max = baseValues[(int)type] + ActiveAmount(type, StatModifierType.AdditiveMaxValue);
		Values[(int)type] = Mathf.Clamp(Values[(int)type] + amount, 0, max);
	}

	public void AddModifier(StatModifier modifier)
	{
		if (modifier.modifierType == StatModifierType.Instant) {
			AddStatValue(modifier.type, modifier.amount);
			return;
		}
		m_modifiers.Add(modifier);
		m_modifierEnds.Add(Time.time + modifier.duration);
	}

	private float ActiveAmount(StatType type, StatModifierType modifierType)
	{
		float amount = 0;
		for (int i = 0; i < m_modifiers.Count; i++) {
			if (m_modifiers[i].type == type && m_modifiers[i].modifierType == modifierType && Time.time < m_modifierEnds[i])
				amount += m_modifiers[i].amount;
		}
		return amount;
	}
}
