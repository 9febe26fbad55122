/// <summary>
/// Who drives a car. The default is the local player, whose car is never assigned a value.
/// </summary>
public enum ActiveCarType
{
    LOCAL_PLAYER,
    LOCAL_AI,
    NETWORK_PLAYER,
    NETWORK_AI
}
