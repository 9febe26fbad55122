/// <summary>
/// Deformation quality, ascending; the number is the settings slider value.
/// </summary>
public enum DamagePriority
{
    Low,
    Medium,
    High
}
