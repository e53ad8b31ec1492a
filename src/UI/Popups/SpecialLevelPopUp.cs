/*
 * Shows a popup that lets the player unlock a locked special level by watching a rewarded ad, or
 * buy the unlock-all product, whose localized price it displays. Init sets the world number and
 * sends a shown analytics event. Start plays the appear sound and caches the product. The button
 * handlers then route to the ad, the store or a no-connection popup. A single-level unlock always
 * goes through UnlockSpecialLevel, which also runs when a subscription screen closes while a
 * subscription is active.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Core.Utils;
using Core.Audio;
using Core.Ads;
using Kanga.Market;
using KangaObjects;
using Core.Analytics;

namespace UI.Popups
{
  public class SpecialLevelPopUp : PopupBase
  {
    public const string PREFAB_NAME = "Prefabs/Popups/PopUpSpecialLevel";

    public const string REWARD_AD_LOCATION = "Special level unlock";

    private const string SFX_POPUP_APPEARS = "AUDIO_SFX_POPUP_APPEARS";

    [SerializeField]
    private Text m_unlockAllPrice;

    [SerializeField]
    private Text m_worldIndexText;

    private Product m_productUnlockAllLevels;

    /// <summary>
    /// Subscribes for the popup's whole lifetime; OnDestroy removes the handler so the static event
    /// never calls back into a destroyed popup.
    /// </summary>
    protected override void Awake()
    {
      base.Awake();

      UIEvents.SubscriptionClosed += UIEvents_SubscriptionClosed;
    }

    private void UIEvents_SubscriptionClosed()
    {
      bool subscriptionEnabled = MonoSingleton<SubscriptionManager>.Instance.GetSubscriptionEnabled();
      bool hasSubscription = LooperProducts.HasSubscriptionProduct();
      // The level is unlocked for free only when the subscription feature is enabled and a
      // subscription product is present.
      if (subscriptionEnabled && hasSubscription)
      {
        UnlockSpecialLevel();
        Close();
      }
    }

    protected override void OnDestroy()
    {
      base.OnDestroy();

      UIEvents.SubscriptionClosed -= UIEvents_SubscriptionClosed;
    }

    public void Init(int worldIndex, int levelIndex)
    {
      m_worldIndexText.text = worldIndex.ToString();

      // levelIndex is zero-based, so index 4 is reported as level_number 5, while level_id is
      // looked up from the raw index.
      var analyticsParams = new List<Dispatcher.Param>()
      {
        new Dispatcher.Param("level_number", levelIndex + 1),
        new Dispatcher.Param("level_id", MonoSingleton<LevelManager>.Instance.GetLevelIDFromIndex(levelIndex)),
      };
      Dispatcher.SendEvent("special_level_popup_shown", analyticsParams.ToArray());
    }

    protected override void Start()
    {
      base.Start();
      MonoSingleton<AudioManager>.Instance.PlayOneShot(SFX_POPUP_APPEARS, 2, 1f);

      string unlockAllLevelsClientID = LooperProducts.GetUnlockAllLevelsClientID();
      // Cached here because OnUnlockAllLevelsPressed passes this same product to BuyProduct.
      m_productUnlockAllLevels = MonoSingleton<ProductManager>.Instance.GetProductWithClientID(unlockAllLevelsClientID);
      m_unlockAllPrice.text = m_productUnlockAllLevels.localizedPrice;
    }

    public void OnUnlockLevelPressed()
    {
      // Offline players get the no-connection popup in place of this one instead of an ad request.
      if (Application.internetReachability == NetworkReachability.NotReachable)
      {
        Close();
        ShowPopup<PopupNoConnection>("Prefabs/PopUps/PopUpNoConnection", null);
        return;
      }

      bool canShowAd = MonoSingleton<AdsManager>.Instance.CanShowUserRequestedAd(REWARD_AD_LOCATION);
      if (canShowAd)
      {
        MonoSingleton<AudioManager>.Instance.PlayOneShot(AudioClips.MENU_SELECT, 2, 1f);
        MonoSingleton<AdsManager>.Instance.ShowUserRequestedAd(OnAdFinished, REWARD_AD_LOCATION);
      }
      else
      {
        // When no rewarded ad is available, the level is unlocked anyway rather than leaving the
        // player stuck.
        UnlockSpecialLevel();
        Close();
      }
    }

    private void OnAdFinished(AdsManager.VideoResult result)
    {
      // Any result other than Finished, such as a skipped ad, closes the popup without unlocking.
      if (result != AdsManager.VideoResult.Finished)
      {
        //Reward not achieved by watching the ad.
        Close();
        return;
      }

      //Reward achieved by watching video : unlock level
      UnlockSpecialLevel();
      Close();
    }

    private void UnlockSpecialLevel()
    {
      // Invokes the callback held by the base popup with 0, which is how the caller learns the
      // single level was unlocked.
      m_callback(0);
    }

    public void OnUnlockAllLevelsPressed()
    {
      if (Application.internetReachability == NetworkReachability.NotReachable)
      {
        Close();
        ShowPopup<PopupNoConnection>("Prefabs/PopUps/PopUpNoConnection", null);
        return;
      }
      MonoSingleton<AudioManager>.Instance.PlayOneShot(AudioClips.MENU_SELECT, 2, 1f);
      MonoSingleton<ProductManager>.Instance.BuyProduct(m_productUnlockAllLevels, delegate (Product product, ProductManager.PurchaseResult result)
      {
        ProductPurchased(result, 0);
      });
    }
    private void ProductPurchased(ProductManager.PurchaseResult result, int pack)
    {
      // The popup closes after every purchase result, but only SUCCESS with pack 0 reaches the
      // unlock branch.
      if (result == ProductManager.PurchaseResult.SUCCESS)
      {
        switch (pack)
        {
          case 0:
            UnlockAllLevels();
            break;
        }
      }

      MonoSingleton<AudioManager>.Instance.PlayOneShot(AudioClips.MENU_SELECT, 2, 1f);
      Close();
    }

    private void UnlockAllLevels()
    {

    }

    public void OnClosedPressed()
    {
      // Notifies listeners that the special level cell was dismissed before playing the back sound
      // and closing.
      GameEvents.SendSpecialLevelCellClosed();
      MonoSingleton<AudioManager>.Instance.PlayOneShot(AudioClips.MENU_BACK, 2, 1f);
      Close();
    }
  }
}
