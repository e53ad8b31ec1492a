using System;
using Core.Localisation;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    /// <summary>
    /// Offers the level's XP once more; what pressing it gives is up to the screen's callback.
    /// </summary>
    public class DoubleXPButton : MonoBehaviour
    {
        [SerializeField]
        private Text m_xpText;

        private Action m_onPressed;

        public void Config(int xp, Action onPressed)
        {
            m_onPressed = onPressed;
            m_xpText.text = string.Format(TextManager.Get("Generic.AddXP"), xp);
        }

        public void OnPressed()
        {
            if (m_onPressed != null)
                m_onPressed();
        }
    }
}
