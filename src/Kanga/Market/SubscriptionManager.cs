using Core.Utils;
using KangaObjects;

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
            GameSettings settings = MonoSingleton<GameSettingsManager>.Instance.GetGameSettings();
            return SubscriptionEnabledClientSwitch() && settings.subscriptionSettings != null && settings.subscriptionSettings.enabled;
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
