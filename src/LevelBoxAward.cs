/// <summary>
/// Boxes granted on reaching a player level; BoxType is "simple", "gold" or "platinum".
/// </summary>
public struct LevelBoxAward
{
    public string BoxType;
    public int BoxNumbers;
}
