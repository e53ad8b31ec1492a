// Stand-in for the ad network SDK (rewarded videos and interstitials): an ad is available unless a
// test says otherwise, a rewarded video reports Finished (or the result a test sets), and every ad
// shown is recorded and logged. Nothing is displayed; the ad closes at once.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Services
{
    public static class AdNetwork
    {
        public enum VideoResult
        {
            Finished,
            Skipped,
            Failed,
        }

        public static bool RewardedVideoAvailable { get; set; } = true;
        public static bool InterstitialAvailable { get; set; } = true;
        public static VideoResult NextVideoResult { get; set; } = VideoResult.Finished;

        public static readonly List<string> RewardedVideosShown = new List<string>();
        public static readonly List<string> InterstitialsShown = new List<string>();

        public static bool IsRewardedVideoReady(string placement)
        {
            return RewardedVideoAvailable;
        }

        public static bool IsInterstitialReady(string location)
        {
            return InterstitialAvailable;
        }

        /// <summary>
        /// With no video available the callback gets Failed and nothing is shown.
        /// </summary>
        public static void ShowRewardedVideo(string placement, Action<VideoResult> onClosed)
        {
            if (!RewardedVideoAvailable)
            {
                Debug.Log("[Ads] rewarded " + placement + " not available");
                onClosed(VideoResult.Failed);
                return;
            }
            RewardedVideosShown.Add(placement);
            Debug.Log("[Ads] rewarded " + placement + " " + NextVideoResult);
            onClosed(NextVideoResult);
        }

        public static void ShowInterstitial(string location, Action onClosed)
        {
            InterstitialsShown.Add(location);
            Debug.Log("[Ads] interstitial " + location);
            onClosed();
        }
    }
}
