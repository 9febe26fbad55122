/// <summary>
/// Kind of item in the garage cart.
/// </summary>
public enum BuyType
{
    SKIN,
    DETAIL,
    WHEELS
}
