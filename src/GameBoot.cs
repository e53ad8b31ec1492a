using UnityEngine;

/// <summary>
/// The first scene's boot object: registers the prefabs, puts the screen manager and the debug
/// panel on the canvas, creates the game's typed singletons before anything asks for their base,
/// starts what nothing else starts and shows the splash.
/// </summary>
public class GameBoot : MonoBehaviour
{
    private void Awake()
    {
        Prefabs.Register();
        GameObject canvas = GameObject.Find("Canvas");
        canvas.AddComponent<UI.ScreenManager>();
        Instantiate(Resources.Load<GameObject>(Prefabs.DEBUG_PANEL), canvas.transform, false);

        // The settings manager must exist before the server, which fills the settings in its Init.
        _ = LooperSaveManager.Instance;
        _ = Core.UseStatsManager.Instance;
        _ = LooperGameSettingsManager.Instance;
        _ = LooperServer.Instance;
        _ = LooperSubscriptionManager.Instance;

        LevelManager.Instance.RequestLevels();
        _ = S3Manager.Instance;
        _ = GameSettingsUtils.Instance;
        _ = Quests.QuestSystem.Instance;

        LooperScreenManager.PushScreen(LooperScreenManager.Screen.SPLASH_SCREEN);
    }
}
