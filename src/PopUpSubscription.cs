using Core.Analytics;
using Core.Utils;
using Kanga.Market;
using KangaObjects;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The VIP subscription offer with the weekly price. Closing it tells the screens
/// (UIEvents.SubscriptionClosed), which then read the subscription again.
/// </summary>
public class PopUpSubscription : PopupBase
{
    public const string PREFAB_PATH = "Prefabs/Popups/PopUpSubscription";

    /// <summary>
    /// Set when a subscription popup opens; while it is set no other one is offered.
    /// </summary>
    protected static bool s_shownThisSession;

    [SerializeField]
    private Text m_subWeekButtonTextSubsCost;

    protected override void Start()
    {
        base.Start();
        Product product = MonoSingleton<ProductManager>.Instance.GetProductWithClientID(MonoSingleton<ProductManager>.Instance.GetSubscriptionProductID());
        if (product != null)
        {
            m_subWeekButtonTextSubsCost.text = product.localizedPrice;
        }
    }

    protected void OnClosePressed()
    {
        Close();
        UIEvents.SendSubscriptionClosed();
    }

    protected static void ShowSubPopup()
    {
        s_shownThisSession = true;
        Dispatcher.SendEvent(Events.VIP_SHOWN);
        ShowPopup<PopUpSubscription>(PREFAB_PATH);
    }

    /// <summary>
    /// A screen's VIP entry (the level-complete VIP button, the customise screen's VIP header):
    /// pressing it opens the offer.
    /// </summary>
    public class VIPButton : MonoBehaviour
    {
        public void OnPressed()
        {
            Dispatcher.SendEvent(Events.VIP_PRESSED);
            ShowSubPopup();
        }
    }

    /// <summary>
    /// Subscriptions are on, the player is not subscribed and no offer has shown this session.
    /// </summary>
    protected static bool CheckCanShowRequirement()
    {
        return !s_shownThisSession && MonoSingleton<SubscriptionManager>.Instance.GetSubscriptionEnabled() && !MonoSingleton<ProductManager>.Instance.HasPurchasedSubscription();
    }
}
