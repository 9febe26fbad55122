/// <summary>
/// Local notification kind; the number is the notification id.
/// </summary>
public enum NotificationType
{
    SIMPLE_BOX_AVAILABLE,
    GOLD_BOX_AVAILABLE,
    SUBS_30_AWARD_AVAILABLE,
    SUBS_365_AWARD_AVAILABLE,
    SUBS_FOREVER_AWARD_AVAILABLE,
    NEED_ENTER_GAME
}
