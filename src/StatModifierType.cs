/// <summary>
/// Kinds of stat change, from flat additions to per-second and maximum-value adjustments.
/// </summary>
public enum StatModifierType
{
    Additive,
    AdditivePerSecond,
    AdditiveMaxValue,
    Instant
}
