/// <summary>
/// Screen or phase of the game; GameControllers.GameState drives scene loads, menus and music. NONE
/// is the "no previous state" placeholder.
/// </summary>
public enum GameState
{
    NONE,
    MAIN_MENU,
    GARAGE_MENU,
    GARAGE_ONLINE_MENU,
    SHOP_MENU,
    SHOP,
    GARAGE,
    GARAGE_CART,
    GARAGE_SKINS,
    GARAGE_WHEELS,
    GARAGE_DETAILS,
    GARAGE_UPGRADE,
    GARAGE_STYLING,
    SUBSCRIPTIONS,
    BOXES,
    CREDITS_MENU,
    GOLD_MENU,
    CARIERE_MENU,
    DERBI_MENU,
    CHALLENGES,
    ONLINE_MENU,
    INFO_MENU,
    SETTINGS_MENU,
    PROFILE_MENU,
    DIALOGUE,
    SETTINGS_GAME,
    PAUSE,
    GAMEPLAY,
    END_GAME
}
