/// <summary>
/// Kill-count awards; the names are data and translation keys.
/// </summary>
public enum LevelAwardType
{
    Destroy100Cars,
    Destroy500Cars
}
