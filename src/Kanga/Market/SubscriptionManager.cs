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
