using System;
using Core.Localisation;
using Core.Utils;
using Core.XP;
using KangaObjects;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    /// <summary>
    /// Shows an item the player has just got: an XP unlock, or a special level's prize.
    /// </summary>
    public class XPRewardScreen : Screen
    {
        private const string TITLE_XP = "XPRewardScreen.Unlocked";
        private const string TITLE_PRIZE = "XPRewardScreen.Prize";

        [SerializeField] private Image m_itemImage;
        [SerializeField] private Text m_title;

        private Action m_onClose;

        /// <summary>
        /// fromXP: the item was unlocked by the XP bar (else it is a prize). giveItem: this screen
        /// gives the item; with no item, one still locked is picked.
        /// </summary>
        public void Config(Action onClose, InventoryItem item, bool fromXP, bool giveItem)
        {
            m_onClose = onClose;
            if (giveItem)
            {
                if (item == null)
                {
                    item = XPManager.Instance.GetItemBasedOnRarity(null);
                }
                XPManager.Instance.GiveItem(item);
            }
            m_itemImage.sprite = MonoSingleton<InventoryItemThemeManager>.Instance.GetItemInformation(item.clientID).sprite;
            m_title.text = TextManager.Get(fromXP ? TITLE_XP : TITLE_PRIZE);
        }

        public void OnClosePressed()
        {
            m_onClose();
            UIEvents.SendXPRewardClosed();
        }
    }
}
