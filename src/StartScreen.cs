/*
 * Main menu screen that handles the play, customise, settings, rate-us, remove-ads and all-levels
 * buttons, and hides purchase buttons for purchases already owned. SetButtons runs on Start, when
 * a subscription closes (through the UIEvents handler added in Awake and removed in OnDestroy) and
 * when the settings popup closes. Start also creates at most one cross-promotion, preferring
 * feature over ambient, and rescales two ring particle systems to the canvas size once.
 */
using UI;
using UI.Popups;
using UnityEngine;
using UnityEngine.UI;
using KangaObjects;
using Core.Analytics;
using Core.Utils;
using Core.Audio;
using Kanga;
using Kanga.Market;
using Core.Ads;
using Core.XP;

public class StartScreen : UI.Screen
{
    [SerializeField]
    private GameObject m_noAdsButton;

    [SerializeField]
    private GameObject m_allLevelsButton;

    [SerializeField]
    private GameObject m_allLevelsButtonVIP;

    [SerializeField]
    private GameObject m_title;

    [SerializeField]
    private GameObject m_titleSmall;

    [SerializeField]
    private GameObject m_crossPromoAmbientContainer;

    [SerializeField]
    private GameObject m_crossPromoAmbientModel;

    [SerializeField]
    private GameObject m_crossPromoFeatureContainer;

    [SerializeField]
    private GameObject m_crossPromoFeatureModel;

    [SerializeField]
    private ParticleSystem m_ringParticleSystem1;

    [SerializeField]
    private ParticleSystem m_ringParticleSystem2;

    public const string CROSS_PROMOLOCATION = "home_screen";
    public const string CROSS_PROMOLOCATION_FEATURE = "home_screen_feature";
    protected const string SFX_PRESSED_START = "AUDIO_SFX_PRESSED_START";

    protected override void Awake()
    {
        base.Awake();
        // The handler is subscribed here and removed in OnDestroy, so the static event does not
        // call back into a destroyed screen.
        UIEvents.SubscriptionClosed += HandleSubscriptionClosed;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        UIEvents.SubscriptionClosed -= HandleSubscriptionClosed;
    }

    private void HandleSubscriptionClosed()
    {
        SetButtons();
    }

    protected override void Start()
    {
        base.Start();
        SetButtons();
        CrossPromotionInterstitialPopup.TryShowBootPromotionInterstitial(null);

        GenerateCrossPromotion();
        SetRingParticleSystemRadius();
    }

    /// <summary>
    /// Walks up from this transform, itself included, to the first object with a CanvasScaler; if
    /// none is found, the radii stay as authored.
    /// </summary>
    private void SetRingParticleSystemRadius()
    {
        Transform current = transform;
        Transform canvasTransform = null;
        CanvasScaler canvasScaler = null;
        do
        {
            GameObject currentGO = current.gameObject;
            canvasScaler = currentGO.GetComponent<CanvasScaler>();
            if (canvasScaler != null)
            {
                canvasTransform = current;
                break;
            }
            current = currentGO.transform.parent;
        }
        while (current != null);

        if (canvasTransform == null)
        {
            return;
        }

        float referenceHeight = canvasScaler.referenceResolution.y;
        float radius = m_ringParticleSystem1.shape.radius;
        float canvasHeight = ((RectTransform)canvasTransform).rect.height;
        // The radius is scaled by reference height over actual canvas height: radius 2 with a
        // reference of 1920 and a canvas of 960 becomes 4. Both systems get the radius read from
        // the first one.
        float newRadius = radius * (referenceHeight / canvasHeight);
        // ShapeModule is a handle onto the particle system, so assigning radius through this local
        // copy changes the system itself.
        ParticleSystem.ShapeModule shape1 = m_ringParticleSystem1.shape;
        shape1.radius = newRadius;
        ParticleSystem.ShapeModule shape2 = m_ringParticleSystem2.shape;
        shape2.radius = newRadius;
    }

    /// <summary>
    /// This only hides buttons and never shows them again. The VIP button is hidden together with
    /// the regular one, inside the regular button's null check.
    /// </summary>
    private void SetButtons()
    {
        if (MonoSingleton<LevelManager>.Instance.HasPurchasedAllLevels())
        {
            if(m_allLevelsButton != null)
            {
                m_allLevelsButton.SetActive(false);
                m_allLevelsButtonVIP.SetActive(false);
            }
        }

        if (MonoSingleton<ProductManager>.Instance.HasPurchasedNoAds())
        {
            if(m_noAdsButton != null)
            {
                m_noAdsButton.SetActive(false);
            }
        }
    }

    public void OnPlayPressed()
    {
        MonoSingleton<AudioManager>.Instance.PlayOneShot(SFX_PRESSED_START);
        LooperScreenManager.ReplaceScreen(LooperScreenManager.Screen.LEVEL_SELECT_SCREEN);
    }

    public void OnCustomisePressed()
    {
        Dispatcher.SendEvent("cosmetics_pressed");
        MonoSingleton<AudioManager>.Instance.PlayOneShot(AudioClips.MENU_SELECT);
        LooperScreenManager.PushScreen(LooperScreenManager.Screen.CUSTOMIZATION_SCREEN);
    }
	
	private void GenerateCrossPromotion()
    {
        // The feature slot is checked first; the ambient slot is only tried when the feature one
        // can't be shown or has no prefab.
        bool canShowFeature = MonoSingleton<CrossPromotionManager>.Instance.CanShowCrossPromotionAtLocation(CrossPromotionLocations.FEATURE);

        if (m_crossPromoFeatureModel != null && canShowFeature)
        {
            // Whichever promotion is created receives the same two dependencies, with false for
            // the main title and true for the small one.
            System.Collections.Generic.List<CrossPromotion.VisualDependency> dep = new System.Collections.Generic.List<CrossPromotion.VisualDependency>();
            dep.Add(new CrossPromotion.VisualDependency(false, m_title));
            dep.Add(new CrossPromotion.VisualDependency(true, m_titleSmall));

            GameObject cpMediumGO = Instantiate(m_crossPromoFeatureModel, m_crossPromoFeatureContainer.transform);
            cpMediumGO.GetComponent<CrossPromotionAmbient>().Init(CrossPromotionLocations.FEATURE, CROSS_PROMOLOCATION_FEATURE, dep);

        }
        else
        {
            bool canShowAmbient = MonoSingleton<CrossPromotionManager>.Instance.CanShowCrossPromotionAtLocation(CrossPromotionLocations.AMBIENT);
            if (m_crossPromoAmbientModel != null && canShowAmbient)
            {
                System.Collections.Generic.List<CrossPromotion.VisualDependency> dep = new System.Collections.Generic.List<CrossPromotion.VisualDependency>();
                dep.Add(new CrossPromotion.VisualDependency(false, m_title));
                dep.Add(new CrossPromotion.VisualDependency(true, m_titleSmall));

                GameObject cpMediumGO = Instantiate(m_crossPromoAmbientModel, m_crossPromoAmbientContainer.transform);
                cpMediumGO.GetComponent<CrossPromotionAmbient>().Init(CrossPromotionLocations.AMBIENT, CROSS_PROMOLOCATION, dep);
            }
        }
    }

    public void OnSettingsPressed()
    {
        PopupBase.ShowPopup<SettingsPopUp>("Prefabs/Popups/PopUpSettings", OnSettingsClosed);
    }

    /// <summary>
    /// Buttons are checked again after the settings popup closes; the int argument is not read.
    /// </summary>
    public void OnSettingsClosed(int a)
    {
        SetButtons();
    }

    public void OnRateUsPressed()
    {
        PopupBase.ShowPopup<SettingsPopUp>("Prefabs/Popups/RateUsPopup", OnRateUsClosed);
    }

    public void OnRateUsClosed(int a)
    {
        
    }

    public void OnRemoveAdsPressed()
    {
        MonoSingleton<AudioManager>.Instance.PlayOneShot(AudioClips.MENU_SELECT);
        // Buying needs a reachable network; when offline, a no-connection popup appears and
        // nothing is sent or bought.
        bool connected = Application.internetReachability != NetworkReachability.NotReachable;
        if (!connected)
        {
            PopupBase.ShowPopup<PopupNoConnection>("Prefabs/PopUps/PopUpNoConnection", null);
            return;
        }

        Dispatcher.SendEvent("no_ads_pressed", "location", "StartScreen");
        MonoSingleton<ProductManager>.Instance.BuyNoAds(NoAdsFinished);
    }

    private void NoAdsFinished(Product product, ProductManager.PurchaseResult result)
    {
        if (result == ProductManager.PurchaseResult.SUCCESS)
        {
            // On success the ads manager is told first, and the button is hidden only if the
            // product manager then reports no-ads as owned. Any other result changes nothing.
            MonoSingleton<AdsManager>.Instance.OnPurchasedNoAds();
            if (MonoSingleton<ProductManager>.Instance.HasPurchasedNoAds())
            {
                m_noAdsButton.SetActive(false);
            }
        }
    }

    public void OnAllLevelsPressed()
    {
        MonoSingleton<AudioManager>.Instance.PlayOneShot(AudioClips.MENU_SELECT);
        Dispatcher.SendEvent("all_levels_pressed");

        // Unlike remove-ads, the analytics event here is sent before the connectivity check, so it
        // fires even when offline.
        bool connected = Application.internetReachability != NetworkReachability.NotReachable;
        if (!connected)
        {
            PopupBase.ShowPopup<PopupNoConnection>("Prefabs/PopUps/PopUpNoConnection", null);
            return;
        }

        MonoSingleton<LevelManager>.Instance.BuyAllLevels(AllLevelsFinished);
    }

    public void AllLevelsFinished(Product product, ProductManager.PurchaseResult result)
    {
        // Both all-levels buttons are hidden only when the purchase succeeds and LevelManager
        // confirms it.
        if (result == ProductManager.PurchaseResult.SUCCESS)
        {
            if (MonoSingleton<LevelManager>.Instance.HasPurchasedAllLevels())
            {
                m_allLevelsButton.SetActive(false);
                m_allLevelsButtonVIP.SetActive(false);
            }
        }
    }

    
}
