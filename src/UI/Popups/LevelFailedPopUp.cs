using Core.Utils;

namespace UI.Popups
{
    /// <summary>
    /// Shown when a level is lost. Retry and Home take the gameplay screen's pause-menu paths.
    /// </summary>
    public class LevelFailedPopUp : PopupBase
    {
        private GameplayScreen m_gameplayScreen;

        public void Init(GameplayScreen gameplayScreen)
        {
            m_gameplayScreen = gameplayScreen;
        }

        public void OnRetryPressed()
        {
            Close();
            m_gameplayScreen.Pause_OnRestartPressed();
        }

        public void OnHomePressed()
        {
            Close();
            m_gameplayScreen.Pause_OnHomePressed();
        }

        protected override void OnBackPressed()
        {
            if (NumPopupsActive() == 1)
            {
                OnHomePressed();
            }
        }
    }
}
