using System;
using Core.Localisation;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    /// <summary>
    /// Offers the level's XP once more.
    /// </summary>
    public class DoubleXPButton : MonoBehaviour
    {
        [SerializeField]
        private Text m_xpText;

        public void Config(int xp, Action onPressed)
        {
            m_xpText.text = string.Format(TextManager.Get("Generic.AddXP"), xp);
        }
    }
}
