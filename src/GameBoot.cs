using UnityEngine;

/// <summary>
/// The first scene's boot object: registers the prefabs, puts the screen manager on the canvas,
/// creates the game's typed singletons before anything asks for their base, starts what nothing
/// else starts and shows the splash.
/// </summary>
public class GameBoot : MonoBehaviour
{
    private void Awake()
    {
        Prefabs.Register();
        GameObject.Find("Canvas").AddComponent<UI.ScreenManager>();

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
