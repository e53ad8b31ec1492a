using Core.Analytics;
using Core.Utils;
using UnityEngine;

namespace UI
{
    /// <summary>
    /// A screen of the ScreenManager's stack. Only the top screen is active; the ones under it are
    /// inactive until the screens above them are popped.
    /// </summary>
    public class Screen : RequestBaseBehaviour
    {
        [SerializeField]
        private ScreenID m_screenID;

        public ScreenID GetScreenID()
        {
            return m_screenID;
        }

        /// <summary>
        /// Sent each time the screen becomes the top screen.
        /// </summary>
        public virtual void SendScreenEvent()
        {
            Dispatcher.SendEvent(Events.UI_SCREEN, "screen", m_screenID.ToString());
        }

        public virtual void OnBackPressed()
        {
        }

        protected virtual void OnReEnable()
        {
        }

        /// <summary>
        /// Called by the ScreenManager when the screens above this one are gone.
        /// </summary>
        internal void ReEnable()
        {
            gameObject.SetActive(true);
            OnReEnable();
            SendScreenEvent();
        }
    }
}
