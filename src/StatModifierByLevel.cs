/// <summary>
/// A stat modifier whose amount depends on the level; Amount is indexed by level - 1.
/// </summary>
[System.Serializable]
public class StatModifierByLevel
{
	public StatType type;
	public StatModifierType modifierType;
	public float[] amount;

	public StatModifierByLevel(StatType type, StatModifierType modifierType, float[] amount)
	{
		this.type = type;
		this.modifierType = modifierType;
		this.amount = amount;
	}

	public float[] Amount { get { return amount; } }

	public StatModifier TransformToStatModifier(int levelIndex, float duration)
	{
		return new StatModifier { type = type, modifierType = modifierType, amount = amount[levelIndex], duration = duration };
	}
}
