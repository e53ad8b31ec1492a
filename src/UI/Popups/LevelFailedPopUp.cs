using Core.Utils;

namespace UI.Popups
{
    /// <summary>
    /// Shown when a level is lost. The touch has already counted the fail; Retry and Home report
    /// the loss and lower the speed once, then restart the level or go home.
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
            ReportLoss("retry");
            m_gameplayScreen.Restart();
        }

        public void OnHomePressed()
        {
            ReportLoss("home");
            m_gameplayScreen.Home();
        }

        private void ReportLoss(string nextOption)
        {
            Close();
            m_gameplayScreen.SendGameOverEvent("failed", "collision", nextOption);
            LooperSaveManager.DecreaseDynamicDifficulty();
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
