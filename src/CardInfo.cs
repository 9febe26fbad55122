using System;

/// <summary>
/// Inspector entry of a level card: which level it opens and in which mode.
/// </summary>
[Serializable]
public class CardInfo
{
    public GameMode GameMode;
    public string LevelName;
}
