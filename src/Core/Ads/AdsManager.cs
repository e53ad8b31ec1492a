using System;
using Core.Utils;
using Kanga.Market;
using Services;

namespace Core.Ads
{
    /// <summary>
    /// Interstitials, by the game's rules and never after the no-ads purchase, and rewarded videos
    /// the player asks for, through the ad network.
    /// </summary>
    public class AdsManager : MonoSingleton<AdsManager>
    {
        /// <summary>
        /// Same members in the same order as the ad network's result.
        /// </summary>
        public enum VideoResult
        {
            Finished,
            Skipped,
            Failed,
        }

        private bool m_noAdsPurchased;

        /// <summary>
        /// Returns whether an interstitial showed. The callback runs after it closes, or at once
        /// when none shows.
        /// </summary>
        public bool TryToShowInterstitial(string location, Action callback)
        {
            if (m_noAdsPurchased || MonoSingleton<ProductManager>.Instance.HasPurchasedNoAds()
                || !MonoSingleton<GameSettingsUtils>.Instance.CanShowInterstitialAtLocation(location)
                || !AdNetwork.IsInterstitialReady(location))
            {
                callback();
                return false;
            }

            AdNetwork.ShowInterstitial(location, callback);
            return true;
        }

        public void OnPurchasedNoAds()
        {
            m_noAdsPurchased = true;
        }

        public bool CanShowUserRequestedAd(string placement)
        {
            return AdNetwork.IsRewardedVideoReady(placement);
        }

        /// <summary>
        /// A video that was shown (finished or skipped) raises RewardAdShown before the callback.
        /// </summary>
        public void ShowUserRequestedAd(Action<VideoResult> callback, string placement)
        {
            AdNetwork.ShowRewardedVideo(placement, (result) =>
            {
                if (result != AdNetwork.VideoResult.Failed)
                {
                    AdEvents.SendRewardAdShown(placement);
                }
                callback((VideoResult)result);
            });
        }
    }
}
