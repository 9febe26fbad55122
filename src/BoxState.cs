/// <summary>
/// State of a reward box; the default waits for its timer.
/// </summary>
public enum BoxState
{
    WAIT_TO_UNLOCK,
    UNLOCKED,
    TAKED_UNLOCKED,
    MAY_FOR_ADS,
    TAKED_FOR_ADS,
    ONLY_BUY
}
