using Core.Utils;
using KangaObjects;

namespace Kanga
{
    /// <summary>
    /// Holds the game settings: one object, created by Initialize and filled by the server's game
    /// document and by the settings file S3Manager fetches.
    /// </summary>
    public class GameSettingsManager : MonoSingleton<GameSettingsManager>
    {
        protected GameSettings m_gameSettings;

        protected override void Init()
        {
            Initialize();
            S3Manager.OnRecievedGameSettings += HandleRecievedGameSettings;
        }

        private void OnDestroy()
        {
            S3Manager.OnRecievedGameSettings -= HandleRecievedGameSettings;
        }

        /// <summary>
        /// A game overrides this to hold its own settings type.
        /// </summary>
        protected virtual void Initialize()
        {
            m_gameSettings = new GameSettings();
        }

        public GameSettings GetGameSettings()
        {
            return m_gameSettings;
        }

        private void HandleRecievedGameSettings(string data)
        {
            m_gameSettings.Fill(data);
        }
    }
}
