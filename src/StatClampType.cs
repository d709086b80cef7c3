/// <summary>
/// Chooses whether a stat's float value stays raw, is rounded, or is floored.
/// </summary>
public enum StatClampType
{
    RawFloat,
    Round,
    Floor
}
