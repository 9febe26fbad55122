/// <summary>
/// State of a UFO that hunts the player.
/// </summary>
public enum FlyType
{
    Free,
    Follow,
    Catched,
    AfterCatched
}
