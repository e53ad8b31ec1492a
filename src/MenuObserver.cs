using Core.Utils;
using UnityEngine;

/// <summary>
/// Follows the menu screen showing and the triggers the game fires (a completed challenge, with
/// the number completed).
/// </summary>
public class MenuObserver : MonoSingleton<MenuObserver>
{
    public enum Triggers
    {
        COMPLETED_CHALLENGE
    }

    private ScreenID m_currentScreen;

    public void SetCurrentScreen(ScreenID screen)
    {
        m_currentScreen = screen;
    }

    public void FireTrigger(Triggers trigger, int value)
    {
        Debug.Log("[MenuObserver] " + trigger + " " + value + " on " + m_currentScreen);
    }
}
