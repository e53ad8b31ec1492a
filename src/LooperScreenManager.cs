using UI;
using Core.Utils;
using UnityEngine;

/// <summary>
/// Used to call all the screens in the game
/// </summary>
public class LooperScreenManager : MonoBehaviour
{
    /// <summary>
    /// Indexed by the Screen enum value, so entries must stay in the same order as the enum
    /// members.
    /// </summary>
    public static string[] ScreenNames =
    {
        "Prefabs/Screens/StartScreen",
        "Prefabs/Screens/GameplayScreen",
        "Prefabs/Screens/CustomiseScreen",
        "Prefabs/Screens/LevelSelectScreen",
        "Prefabs/Screens/SplashScreen"
    };

    /// <summary>
    /// Each member's numeric value is its index into ScreenNames; adding a member needs a matching
    /// path at that index.
    /// </summary>
    public enum Screen
    {
        START_SCREEN,
        GAME_SCREEN,
        CUSTOMIZATION_SCREEN,
        LEVEL_SELECT_SCREEN,
        SPLASH_SCREEN
    }


    /// <summary>
    /// Adds the screen on top, or behind the current one when pushBehind is set.
    /// </summary>
    public static UI.Screen PushScreen(Screen screen, bool pushBehind = false)
    {
        // get index
        int index = (int)screen;

        // push screen using the screen manager
        return ScreenManager.Instance.PushScreen(ScreenNames[index], pushBehind);
    }

    public static UI.Screen ReplaceScreen(Screen screen, bool pushBehind = false)
    {
        // get index
        int index = (int)screen;

        // aplace screen using the screen manager
        return ScreenManager.Instance.ReplaceScreen(ScreenNames[index], pushBehind);
    }


    /// <summary>
    /// Clears the whole stack and shows only this screen.
    /// </summary>
    public static UI.Screen ReplaceAllScreens(Screen screen)
    {
        // get index
        int index = (int)screen;

        // aplace screen using the screen manager
        return ScreenManager.Instance.ReplaceAllScreens(ScreenNames[index]);
    }


    public static void PopScreen()
    {
        // pop screen using the screen manager
        ScreenManager.Instance.PopScreen();
    }

    private static string GetScreenName(Screen screen)
    {
        // get index
        int index = (int)screen;

        // return
        return ScreenNames[index];
    }


}
