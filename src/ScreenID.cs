/// <summary>
/// Which screen is showing, as each screen prefab sets it.
/// </summary>
public enum ScreenID
{
    SPLASH_SCREEN,
    START_SCREEN,
    LEVEL_SELECT_SCREEN,
    GAMEPLAY_SCREEN,
    CUSTOMISE_SCREEN,
    REWARD_SCREEN
}
