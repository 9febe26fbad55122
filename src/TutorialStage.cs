/// <summary>
/// Tutorial steps in play order; NONE is the start value, the first step is reached by adding one.
/// </summary>
public enum TutorialStage
{
    NONE,
    WELCOME,
    CONTROL,
    SPEED_UP_INFO,
    PRESS_ARROWS_INFO,
    SPEED_DOWN_INFO,
    PRESS_NITRO_BUTTON_INFO,
    CHALLENGE,
    SWITCH_SLOW_MODE_INFO,
    SWITCH_CAMERA_INFO,
    HEALTH_INFO,
    DESTROY_CAR,
    PRESS_BOOM_AUTO_BUTTON,
    AWARD_GAMEPLAY,
    SHOP,
    BUY_CAR,
    COMPLETE_TUTORIAL_INFO
}
