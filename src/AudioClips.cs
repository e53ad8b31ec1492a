/// <summary>
/// Names of the sound effects played through AudioManager.PlayOneShot; each value is its name.
/// </summary>
public static class AudioClips
{
    /// <summary>
    /// Only HIGH is declared, with the explicit value 2, so PlayOneShot's default priority of 0 has
    /// no named member.
    /// </summary>
    public enum EPriority
    {
        HIGH = 2
    }

    /// <summary>
    /// Each constant's value equals its own name, so the string AudioManager.GetLastClip returns
    /// can be compared with these constants directly.
    /// </summary>
    public const string MENU_SELECT = "MENU_SELECT";
    public const string MENU_BACK = "MENU_BACK";
    public const string MENU_TOGGLE_ON = "MENU_TOGGLE_ON";
    public const string MENU_TOGGLE_OFF = "MENU_TOGGLE_OFF";
    public const string HELPING_HAND_REMOVES = "HELPING_HAND_REMOVES";
    public const string INGAME_SPAWN_BEAT = "INGAME_SPAWN_BEAT";
    public const string INGAME_COUNTDOWN_BEEP = "INGAME_COUNTDOWN_BEEP";
    public const string INGAME_LEVEL_COMPLETE = "INGAME_LEVEL_COMPLETE";
    public const string INGAME_LEVEL_FAILED = "INGAME_LEVEL_FAILED";
    public const string AUDIO_SFX_POPUP_APPEARS = "AUDIO_SFX_POPUP_APPEARS";
    public const string AUDIO_SFX_CONFIRM = "AUDIO_SFX_CONFIRM";
    public const string AUDIO_SFX_PRESSED_START = "AUDIO_SFX_PRESSED_START";
}
