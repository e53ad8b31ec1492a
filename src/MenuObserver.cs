using Core.Utils;

/// <summary>
/// Told which menu screen shows and which triggers the game fires (a completed challenge, with the
/// number completed); nothing in this game acts on them.
/// </summary>
public class MenuObserver : MonoSingleton<MenuObserver>
{
    public enum Triggers
    {
        COMPLETED_CHALLENGE
    }

    public void SetCurrentScreen(ScreenID screen)
    {
    }

    public void FireTrigger(Triggers trigger, int value)
    {
    }
}
