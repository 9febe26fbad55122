/// <summary>
/// Currency or statistic kind. Global on purpose: it shadows System.ValueType in files that import
/// System.
/// </summary>
public enum ValueType
{
    MONEY,
    TIME,
    POINTS,
    RANK,
    LEVEL,
    GOLD,
    CUPS,
    NICKNAME,
    COUNTRY,
    DISTANCE,
    FLYING,
    PLAYED,
    DESTROYED,
    REPAIRED,
    PLACE,
    EMBLEME
}
