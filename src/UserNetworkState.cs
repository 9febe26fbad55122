/// <summary>
/// In-game notice kinds.
/// </summary>
public enum UserNetworkState
{
    Connected,
    Disconnected,
    Destroy,
    NowLeader,
    Refreshed,
    Drift,
    Flying,
    FirstKill,
    Hit = 8,
    Damage = 9
}
