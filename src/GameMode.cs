/// <summary>
/// Kind of ride; stored by name in the save (Scores.GameMode).
/// </summary>
public enum GameMode
{
    Career,
    Derbi,
    OnlineDerbi,
    OnlineRace,
    OnlineBomb,
    Challenge,
    Testdrive,
    Freeride
}
