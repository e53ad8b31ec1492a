/*
 * Runs a subscription popup with weekly, monthly and close buttons, and decides from saved
 * counters and server settings when it should open. Start fills the localized texts and shows the
 * monthly button only when a monthly product can be priced. Each button sends one analytics event
 * with a 0/1 flag per button. Purchases go through the product manager, and only a successful one
 * closes the popup and calls m_callback with 0.
 */
using UnityEngine;
using UnityEngine.UI;
using Core.Notifications;
using System.Collections.Generic;
using Core.Analytics;

/// <summary>
/// Looper pop up subscription.
/// </summary>
public class LooperPopUpSubscription : PopUpSubscription
{
    /// <summary>
    /// Number inserted into the VIP beats localized text in Start.
    /// </summary>
    public static int NUMBER_OF_BEATS_IN_VIP = 3;
    /// <summary>
    /// Button reported by an analytics event; each value maps to one flag in SendCloseAnalytic.
    /// </summary>
    private enum ButtonPressed
    {
        WEEK = 0,
        MONTH = 1,
        CLOSE = 2,
    }
    [Header("Child Properties")]
    [SerializeField]
    private GameObject m_subMonthButton = null;
    [SerializeField]
    private Text m_subMonthButtonTextSubsLength = null;
    [SerializeField]
    private Text m_subMonthButtonTextSubsCost = null;
    [SerializeField]
    private Text m_VIPBeatText = null;
    [SerializeField]
    private Text m_specialLevels = null;
    #region override faterh class

    protected override void Start()
    {
        base.Start();
        // Both texts are localized format strings. The first gets the fixed beat count and the
        // second gets the special level count from the server subscription settings.
        m_VIPBeatText.text = string.Format(Core.Localisation.TextManager.Get("SubscriptionPopup.VIPBeats"), NUMBER_OF_BEATS_IN_VIP);
        LooperServerObject.LooperGameSettings gameSettings = LooperGameSettingsManager.Instance.GetGameSettings();
        m_specialLevels.text = string.Format(Core.Localisation.TextManager.Get("SubscriptionPopup.VIPAllLevels"), gameSettings.looperSubscriptionSettings.numberOfSpecialLevels);
        ConfigMonthSubButton();
    }
    #endregion
    #region private methods
    /// <summary>
    /// The monthly button is shown only when a monthly product ID exists and the product manager
    /// returns a product for it; in every other case it is hidden.
    /// </summary>
    private void ConfigMonthSubButton(){
        LooperServerObject.LooperGameSettings gameSettings = LooperGameSettingsManager.Instance.GetGameSettings();
        string monthlyProdID = LooperProducts.GetSubscriptionMonthlyProductID();
        if (!string.IsNullOrEmpty(monthlyProdID)){
            KangaObjects.Product product = Core.Utils.MonoSingleton<Kanga.Market.ProductManager>.Instance.GetProductWithClientID(LooperProducts.GetSubscriptionMonthlyProductID());
            if (product != null) {
                m_subMonthButtonTextSubsLength.text = string.Format(Core.Localisation.TextManager.Get("SubscriptionPopup.CostMonth"), gameSettings.looperSubscriptionSettings.subscriptionLengthMonthly);
                // The price text is the store product's localized price, not a value from the game
                // settings.
                m_subMonthButtonTextSubsCost.text = product.localizedPrice;
                m_subMonthButton.SetActive(true);
            } else {
                m_subMonthButton.SetActive(false);
            }
            
        } else {
            m_subMonthButton.SetActive(false);
        }
    }

    #endregion
    #region unity buttons

    public void OnCloseButtonPressed()
    {
        SendCloseAnalytic(ButtonPressed.CLOSE);
        // Close runs before the callback, and the callback gets 0, just as after a successful
        // purchase.
        OnClosePressed();
        if (m_callback != null)
        {
            m_callback.Invoke(0);
        }
    }

    public void OnSubscribeMonthPressed() 
    {
        Core.Utils.MonoSingleton<Core.Audio.AudioManager>.Instance.PlayOneShot(AudioClips.AUDIO_SFX_CONFIRM, (int)AudioClips.EPriority.HIGH, 1.0f);
        SendCloseAnalytic(ButtonPressed.MONTH);
        // When offline, the no connection popup opens and no purchase starts; the analytics event
        // has already been sent either way.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Core.Utils.PopupBase.ShowPopup<PopupNoConnection>("Prefabs/PopUps/PopUpNoConnection");
        }
        else
        {
            Core.Utils.MonoSingleton<Kanga.Market.ProductManager>.Instance.BuyProduct(LooperProducts.GetSubscriptionMonthlyProductID(), OnPurchasedSubscription);;
        }
    }

    /// <summary>
    /// Every call sends the same event name with three flags, and exactly one of them is 1, for the
    /// pressed button.
    /// </summary>
    private void SendCloseAnalytic(ButtonPressed buttonPressed)
    {
        List<Core.Analytics.Dispatcher.Param> myList = new List<Core.Analytics.Dispatcher.Param>();
        myList.Add(new Core.Analytics.Dispatcher.Param("week_pressed", buttonPressed == ButtonPressed.WEEK ? 1 : 0));
        myList.Add(new Core.Analytics.Dispatcher.Param("month_pressed", buttonPressed == ButtonPressed.MONTH ? 1 : 0));
        myList.Add(new Core.Analytics.Dispatcher.Param("close_pressed", buttonPressed == ButtonPressed.CLOSE ? 1 : 0));
        Core.Analytics.Dispatcher.SendEvent("vip_in_game_popup", myList.ToArray());
    }

    public void OnSubsWeeklyPressed()
    {
        SendCloseAnalytic(ButtonPressed.WEEK);
        Core.Utils.MonoSingleton<Core.Audio.AudioManager>.Instance.PlayOneShot(AudioClips.AUDIO_SFX_CONFIRM, (int)AudioClips.EPriority.HIGH, 1.0f);
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Core.Utils.PopupBase.ShowPopup<PopupNoConnection>("Prefabs/PopUps/PopUpNoConnection");
        }
        else
        {
            // Weekly buys whatever ID the product manager reports as its subscription product, not
            // the monthly ID from LooperProducts.
            Core.Utils.MonoSingleton<Kanga.Market.ProductManager>.Instance.BuyProduct(Core.Utils.MonoSingleton<Kanga.Market.ProductManager>.Instance.GetSubscriptionProductID(), OnPurchasedSubscription);;
        }
    }

    /// <summary>
    /// Any result other than SUCCESS leaves the popup open and the callback uncalled.
    /// </summary>
    private void OnPurchasedSubscription(KangaObjects.Product product, Kanga.Market.ProductManager.PurchaseResult result)
    {
        if (result == Kanga.Market.ProductManager.PurchaseResult.SUCCESS)
        {
            OnClosePressed();
            if (m_callback != null)
            {
                m_callback.Invoke(0);
            }
        }
    }
    #endregion
    #region static methods

    /// <summary>
    /// Nothing opens until CHALLENGES_COMPLETED reaches showOnceAfterXWins, and the first eligible
    /// check always opens the popup. After that, each check adds one to the saved after-Y counter
    /// and opens the popup when that counter is a multiple of showAfterYWins and timesShown - 1 is
    /// below loopYFor. With X 5, Y 3 and loop 2, it opens at the first eligible check, then at
    /// after-Y counts 3 and 6, and never again, because timesShown - 1 has then reached 2.
    /// </summary>
    public static bool CheckLooperShowPopUp()
    {
        bool shown = false;
        LooperServerObject.LooperGameSettings gameSettings = LooperGameSettingsManager.Instance.GetGameSettings();
        // Missing settings or a failed CheckCanShowRequirement return false without touching any
        // saved counter.
        if (gameSettings != null && gameSettings.looperSubscriptionSettings != null && CheckCanShowRequirement())
        {
            int showAfterXWins = gameSettings.looperSubscriptionSettings.showOnceAfterXWins;
            int showAfterYWins = gameSettings.looperSubscriptionSettings.showAfterYWins;
            int loopYFor = gameSettings.looperSubscriptionSettings.loopYFor;
            int timesShown = Core.Utils.SaveDataManager.GetInt("NUMBER_OF_POP_UPS_SHOWN", 0);
            int timesAfterY = Core.Utils.SaveDataManager.GetInt("NUMBER_OF_POP_UPS_AFTER_Y", 0);
            int numberOfLevelsComplete = Core.Utils.SaveDataManager.GetInt("CHALLENGES_COMPLETED", 0);
            if (numberOfLevelsComplete >= showAfterXWins)
            {
                if (timesShown == 0)
                {
                    ShowPopup(timesShown);
                    shown = true;
                }
                else
                {
                    timesAfterY++;
                    Core.Utils.SaveDataManager.SetInt("NUMBER_OF_POP_UPS_AFTER_Y", timesAfterY);
                    if (timesAfterY % showAfterYWins == 0 && timesShown - 1 < loopYFor)
                    {
                        ShowPopup(timesShown);
                        shown = true;
                    }
                }
            }

        }

        return shown;
    }

    private static void ShowPopup(int timesShown)
    {
        // The shown counter is stored before the popup opens, so the next check already sees this
        // showing.
        Core.Utils.SaveDataManager.SetInt("NUMBER_OF_POP_UPS_SHOWN", timesShown + 1);
        ShowSubPopup();
        // Resets the inherited s_shownThisSession flag to false after each showing.
        s_shownThisSession = false;
    }
    #endregion
    /// <summary>
    /// This override is empty, so the base OnDestroy never runs for this popup.
    /// </summary>
    protected override void OnDestroy()
    {

    }
}
