using Core.Analytics;
using Core.Utils;
using Kanga.Market;
using KangaObjects;
using UnityEngine;

/// <summary>
/// The subscription offer laid out as a full screen, shown at boot; it works as the popup does,
/// with one subscribe button for the subscription product.
/// </summary>
public class PopUpSubscriptionFullScreen : PopUpSubscription
{
    public new const string PREFAB_PATH = "Prefabs/Popups/PopUpSubscriptionFullScreen";

    public static void ShowBootPopup()
    {
        Dispatcher.SendEvent(Events.VIP_BOOT_SHOWN);
        ShowPopup<PopUpSubscriptionFullScreen>(PREFAB_PATH);
    }

    public void OnSubscribePressed()
    {
        Dispatcher.SendEvent(Events.VIP_BOOT_BUTTON_PRESSED);
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            ShowPopup<PopupNoConnection>("Prefabs/PopUps/PopUpNoConnection");
        }
        else
        {
            MonoSingleton<ProductManager>.Instance.BuyProduct(MonoSingleton<ProductManager>.Instance.GetSubscriptionProductID(), OnPurchasedSubscription);
        }
    }

    public void OnCloseButtonPressed()
    {
        OnClosePressed();
    }

    private void OnPurchasedSubscription(Product product, ProductManager.PurchaseResult result)
    {
        if (result == ProductManager.PurchaseResult.SUCCESS)
        {
            OnClosePressed();
        }
    }
}
