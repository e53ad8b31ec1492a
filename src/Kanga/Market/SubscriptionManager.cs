using Core.Utils;

namespace Kanga.Market
{
    /// <summary>
    /// Subscriptions are on when the game's client switch allows them and the settings enable
    /// them.
    /// </summary>
    public class SubscriptionManager : MonoSingleton<SubscriptionManager>
    {
        public bool GetSubscriptionEnabled()
        {
            return SubscriptionEnabledClientSwitch() && MonoSingleton<GameSettingsManager>.Instance.GetGameSettings().subscriptionSettings.enabled;
        }

        /// <summary>
        /// The full-screen offer shows once a launch, on the first frame after the boot, to a
        /// player with no subscription.
        /// </summary>
        private void Start()
        {
            if (SubscriptionBootFullScreenPopUpEnabledClientSwitch() && GetSubscriptionEnabled() && !MonoSingleton<ProductManager>.Instance.HasPurchasedSubscription())
            {
                PopUpSubscriptionFullScreen.ShowBootPopup();
            }
        }

        protected virtual bool SubscriptionEnabledClientSwitch()
        {
            return false;
        }

        protected virtual bool SubscriptionBootFullScreenPopUpEnabledClientSwitch()
        {
            return false;
        }
    }
}
