/// <summary>
/// Car stat raised by an upgrade.
/// </summary>
public enum UpgradeType
{
    SPEED,
    NITRO,
    STRENGTH
}
