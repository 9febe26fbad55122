/// <summary>
/// Item rarity, ascending: code compares with >=.
/// </summary>
public enum LuckKoef
{
    NONE,
    COMMON,
    RARE,
    EPIC,
    LEGENDARY,
    BRILLIANT
}
