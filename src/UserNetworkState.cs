/// <summary>
/// In-game notice kinds. Hit and Damage must be 8 and 9: CarDamageManager picks one of them by
/// number.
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
