/*
 * Settings manager that stores a LooperGameSettings as its settings object, so Instance and
 * GetGameSettings return the game-specific type. The cast in GetGameSettings holds only because
 * Initialize creates that type.
 */
using Core.Utils;
using KangaObjects;
using Kanga;

public class LooperGameSettingsManager : GameSettingsManager
{
    public static LooperGameSettingsManager Instance
    {
        get
        {
            return MonoSingleton<GameSettingsManager>.GetTypedInstance<LooperGameSettingsManager>();
        }
    }

    protected override void Initialize()
    {
        m_gameSettings = new LooperServerObject.LooperGameSettings();
    }

    public new LooperServerObject.LooperGameSettings GetGameSettings()
    {
        return (LooperServerObject.LooperGameSettings)base.GetGameSettings();
    }
}
