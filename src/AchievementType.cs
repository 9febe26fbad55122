/// <summary>
/// Google Play achievements; the names are stored in the save and used as translation keys.
/// </summary>
public enum AchievementType
{
    BEGGINER,
    AMATEUR,
    EXPERIENCED,
    PROFESSIONAL,
    GRAND_MASTER,
    NOT_CONCURRENCE,
    TO_TEARS,
    LITTLE_EVIL,
    MADNESS,
    BLAZE_WORLD,
    ABSOLUTE_EVIL,
    CHAMPION,
    NOT_LOVE_BOT,
    HARD_WORKER,
    I_AM_ALL,
    MY_DARLING,
    BRAKE,
    GAS_PEDAL,
    RIDE_LOVER,
    TRAVELER,
    RICH,
    MAJOR,
    MERCILESS,
    MECHANIC,
    MORE_LOVER,
    BEAUTY_LOVER,
    NOT_CHAMPION,
    GAMER,
    COLLECTOR,
    RESEARCHER
}
