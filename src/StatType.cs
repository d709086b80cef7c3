/// <summary>
/// Enumerates six stat kinds, Hp through MovementSpeed, with implicit values from zero upward.
/// </summary>
public enum StatType
{
    Hp,
    Mana,
    Damage,
    Armor,
    SkillPower,
    MovementSpeed
}
