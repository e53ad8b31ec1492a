using Core.Utils;

namespace UI.Popups
{
    /// <summary>
    /// The settings popup (the rate-us popup too). Closing it, by its button or the back key, calls
    /// back the screen that opened it.
    /// </summary>
    public class SettingsPopUp : PopupBase
    {
        public void OnClosePressed()
        {
            Close();
        }

        protected override void Close()
        {
            if (m_callback != null)
            {
                m_callback(0);
            }
            base.Close();
        }
    }
}
