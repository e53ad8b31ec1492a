/*
 * Fills two text labels after base.Start: one with the VIP beat count constant and one with the
 * number of special levels from the game settings, each through a localised format string.
 */
using Core.Localisation;
using LooperServerObject;
using UnityEngine.UI;

public class LooperFullScreenSubscription : PopUpSubscriptionFullScreen
{
    [UnityEngine.Header("Child Properties")]
    [UnityEngine.SerializeField]
    private Text m_VIPBeatText;

    [UnityEngine.SerializeField]
    private Text m_specialLevels;

    protected override void Start()
    {
        base.Start();
        m_VIPBeatText.text = string.Format(TextManager.Get("SubscriptionPopup.VIPBeats"), LooperPopUpSubscription.NUMBER_OF_BEATS_IN_VIP);
        LooperGameSettings gameSettings = LooperGameSettingsManager.Instance.GetGameSettings();
        m_specialLevels.text = string.Format(TextManager.Get("SubscriptionPopup.VIPAllLevels"), gameSettings.looperSubscriptionSettings.numberOfSpecialLevels);
    }
}
