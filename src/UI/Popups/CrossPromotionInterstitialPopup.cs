using System;
using Core.Utils;
using Kanga;

namespace UI.Popups
{
    /// <summary>
    /// A cross-promotion offered once a session, when the start screen first shows, if the
    /// cross-promotion service has one for the boot placement.
    /// </summary>
    public class CrossPromotionInterstitialPopup : PopupBase
    {
        public const string PREFAB_PATH = "Prefabs/Popups/CrossPromotionInterstitial";

        private static bool s_triedThisSession;

        public static void TryShowBootPromotionInterstitial(Action<int> callback)
        {
            if (s_triedThisSession)
            {
                return;
            }
            s_triedThisSession = true;

            if (MonoSingleton<CrossPromotionManager>.Instance.CanShowCrossPromotionAtLocation(CrossPromotionLocations.BOOT_INTERS))
            {
                ShowPopup<CrossPromotionInterstitialPopup>(PREFAB_PATH, callback);
            }
        }

        public void OnClosePressed()
        {
            Close();
        }
    }
}
