/// <summary>
/// A change to one stat: Instant applies at once, the other kinds last duration seconds.
/// </summary>
public class StatModifier
{
	public StatType type;
	public StatModifierType modifierType;
	public float amount;
	public float duration;
}
