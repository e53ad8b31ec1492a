/*
 * Animates an XP bar from the XP it shows up to the new total sent by XPSystemEvents.XPAdded, and
 * draws progress within the unlock range that XPManager gives for the shown value. It listens only
 * while enabled, and Update moves the shown value toward the target. When a fill ends, either in
 * Update or through InterruptBar, the pending reward is fetched from XPManager and
 * XPBarFinishedFilling is sent. Only a fill that ends in Update pushes the reward screen, and only
 * when a reward exists.
 */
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
    /// Shows the XP towards the next unlock. When XP is given it fills up to the new total; if that
    /// reached an unlock, the unlocked item is shown on the reward screen.
    /// </summary>
    public class XPBar : MonoBehaviour
    {
        public const string REWARD_SCREEN = "Prefabs/Screens/XPRewardScreen";

        private const float FILL_TIME = 1f;
        private const string TOOLTIP_TEXT = "XPBar.ToolTip";
        private const string TOOLTIP_ALL_UNLOCKED = "XPBar.AllUnlocked";

        [SerializeField] private Image m_fill;
        [SerializeField] private Text m_xpText;
        [SerializeField] private Text m_toolTip;

        private float m_shownXP;
        private int m_targetXP;
        private float m_fillSpeed;
        private bool m_filling;

        private void OnEnable()
        {
            XPSystemEvents.XPAdded += HandleXPAdded;
            // If a fill was running when the bar was disabled, it resumes from the shown value
            // instead of jumping. While disabled, Update does not run and XPAdded events are not
            // received.
            if (!m_filling)
            {
                m_targetXP = XPManager.Instance.GetXP();
                m_shownXP = m_targetXP;
                Refresh();
            }
        }

        private void OnDisable()
        {
            XPSystemEvents.XPAdded -= HandleXPAdded;
        }

        private void HandleXPAdded(int totalXP)
        {
            m_targetXP = totalXP;
            // The speed is set when the XP arrives, so any gain takes FILL_TIME seconds: going
            // from 100 to 160 fills at 60 XP per second. A second XPAdded during a fill restarts
            // the timing from the value shown at that moment.
            m_fillSpeed = (m_targetXP - m_shownXP) / FILL_TIME;
            m_filling = true;
        }

        private void Update()
        {
            if (m_filling)
            {
                m_shownXP = Mathf.Min(m_shownXP + m_fillSpeed * Time.deltaTime, m_targetXP);
                Refresh();
                if (m_shownXP >= m_targetXP)
                {
                    FinishFilling(true);
                }
            }
        }

        /// <summary>
        /// Ends the fill at once, with no reward screen, and calls onDone.
        /// </summary>
        public void InterruptBar(Action onDone, bool finishNow)
        {
            if (m_filling)
            {
                // finishNow is not read. The pending reward is still fetched, but no reward screen
                // is pushed.
                FinishFilling(false);
            }
            onDone();
        }

        public void ShowToolTip()
        {
            int xp = XPManager.Instance.GetXP();
            int from;
            int to;
            XPManager.Instance.GetUnlockRange(xp, out from, out to);
            // to > from means unlocks remain, and the text gets the XP still needed. With 250 XP
            // and the next unlock at 300, it formats 50.
            m_toolTip.text = to > from ? string.Format(TextManager.Get(TOOLTIP_TEXT), to - xp) : TextManager.Get(TOOLTIP_ALL_UNLOCKED);
        }

        private void FinishFilling(bool showReward)
        {
            m_filling = false;
            m_shownXP = m_targetXP;
            Refresh();

            // This is fetched on every finish, including an interrupted one, whether or not it is
            // shown.
            InventoryItem reward = XPManager.Instance.TakePendingReward();
            bool goToReward = showReward && reward != null;
            XPSystemEvents.SendXPBarFinishedFilling(goToReward);

            if (goToReward)
            {
                Screen screen = MonoSingleton<ScreenManager>.Instance.PushScreen(REWARD_SCREEN, false);
                // fromXP is true and giveItem is false, so the screen shows the XP title without
                // giving the item. Closing the screen pops it.
                screen.GetComponent<XPRewardScreen>().Config(MonoSingleton<ScreenManager>.Instance.PopScreen, reward, true, false);
            }
        }

        private void Refresh()
        {
            int from;
            int to;
            // The range is looked up with the truncated XP, but the fill uses the fractional
            // value: with from 200, to 300 and 250.5 shown, fillAmount is 0.505.
            XPManager.Instance.GetUnlockRange((int)m_shownXP, out from, out to);
            if (to > from)
            {
                m_fill.fillAmount = (m_shownXP - from) / (to - from);
                m_xpText.text = (int)m_shownXP + "/" + to;
            }
            else
            {
                // A range with no span counts as all unlocked: the bar is full and the text shows
                // only the XP.
                m_fill.fillAmount = 1f;
                m_xpText.text = ((int)m_shownXP).ToString();
            }
        }
    }
}
