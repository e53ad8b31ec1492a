/*
 * Decides when interstitial ads may show, and schedules local push notifications while the app is
 * paused. The timestamps of the last interstitial and the last reward ad are static epoch
 * milliseconds shared by every caller. ShowGameInterstitial stamps the first after a successful
 * show, and Init subscribes to reward ad events to stamp the second. CanShowAnyInterstitial
 * combines both cooldowns with a start-up delay from the ad settings, and
 * CanShowInterstitialAtLocation adds a per-location switch on top.
 */
using Core;
using Core.Ads;
using Core.Events;
using Core.Localisation;
using Core.Utils;
using KangaObjects;
using Kanga;
using Kanga.Market;
using System;
using UI;
using UnityEngine;

public class GameSettingsUtils : Core.Utils.MonoSingleton<GameSettingsUtils>
{
    public const string INTERSTITIAL_BEFORE_GAME_OVER_POPUP = "interstitial_before_game_over_popup";
    public const string INTERSTITIAL_GAME_OVER_RETRY = "interstitial_game_over_retry";
    public const string INTERSTITIAL_GAME_OVER_HOME = "interstitial_game_over_home";
    public const string INTERSTITIAL_BEFORE_GAME_OVER = "interstitial_before_game_over";
    public const string INTERSTITIAL_PAUSE_RETRY = "interstitial_pause_retry";
    public const string INTERSTITIAL_PAUSE_QUIT = "interstitial_pause_quit";
    public const string INTERSTITIAL_NEXT_LEVEL = "interstitial_next_level";
    public const string INTERSTITIAL_ENDLESS_ROUND = "endless_round";

    private const string INTERSTITIAL_START_DELAY = "interstitial_start_delay";
    private const string BANNER_REFRESH_TIMER = "banner_refresh_timer";
    public const string GAMES_SINCE_LAST_INTERSTITIAL = "games_since_last_interstitial";

    /// <summary>
    /// Starts at 0, so the global cooldown counts as passed until the first interstitial is
    /// recorded.
    /// </summary>
    private static long m_timeSinceLastInterstitial;
    private static long m_timeSinceLastRewardAd = 0;

    protected override void Init()
    {
        // Without this subscription the reward-ad timestamp only changes when
        // UpdateLastRewardAdTime is called directly.
        AdEvents.RewardAdShown += UpdateLastRewardAdTime;
    }

    public void OnApplicationPause(bool paused)
    {
        LooperServerObject.LooperGameSettings gameSettings = LooperGameSettingsManager.Instance.GetGameSettings();

        // Pausing schedules every configured notification, and resuming cancels them all, so any
        // still pending on return are dropped.
        if (paused)
        {
            if (gameSettings.pushNotificationInfos != null)
            {
                for (int i = 0; i < gameSettings.pushNotificationInfos.Length; i++)
                {
                    LocalPushNotification.SendLocalPushNotification(gameSettings.pushNotificationInfos[i].timeInMilliSeconds, TextManager.Get(gameSettings.pushNotificationInfos[i].title), TextManager.Get(gameSettings.pushNotificationInfos[i].message), string.Empty);
                }
            }
        }
        else
        {
            LocalPushNotification.CancelAllLocalNotifications();
        }
    }

    public static void ShowGameInterstitial(string location, Action callback)
    {
        bool tryShowInterstitial = AdsManager.Instance.TryToShowInterstitial(location, callback);
        // Only a show that AdsManager reports as true resets the global cooldown.
        if (tryShowInterstitial)
        {
            SetInterstialTimeGame();
        }
    }

    public static void SetInterstialTimeGame()
    {
        m_timeSinceLastInterstitial = Date.GetEpochTimeMills();
    }

    public bool CanShowAnyInterstitial()
    {
        GameSettings gameSettings = Core.Utils.MonoSingleton<GameSettingsManager>.Instance.GetGameSettings();

        KangaObjects.GameSettings.AdSettings adsSettings = gameSettings.GetAdSettings();

        long epochTimeMilis = Date.GetEpochTimeMills();
        // Measured from this launch, not wall-clock time, so both start delays restart on each
        // boot.
        long realTimeSinceStartUpMilli = (long)(Time.realtimeSinceStartup * 1000f);

        int boots = Core.Utils.MonoSingleton<UseStatsManager>.Instance.GetNumberOfBoots();

        bool hasRewardAdCoolDownPassed = (epochTimeMilis - m_timeSinceLastRewardAd) > adsSettings.rewardAdInterstitialCooldown;
        bool hasGlobalCooldownPassed = (epochTimeMilis - m_timeSinceLastInterstitial) > adsSettings.interstitialGlobalCoolDown;

        // Example: with interstitialStartDelay 30000 and firstTimeInterstitialStartDelay 120000, a
        // check 60 s after launch passes on a later boot but fails when boots is 1 or less.
        bool hasSinceStartUpDelayPassed = ((realTimeSinceStartUpMilli > adsSettings.interstitialStartDelay) && (boots > 1 || (realTimeSinceStartUpMilli > adsSettings.firstTimeInterstitialStartDelay)));

        bool value = (hasSinceStartUpDelayPassed
                      && hasRewardAdCoolDownPassed
                      && hasGlobalCooldownPassed);

        if (value)
        {
            // A passing check resets the games-since-last-interstitial counter in PlayerPrefs even
            // if the caller then shows no ad.
            PlayerPrefs.SetInt(GAMES_SINCE_LAST_INTERSTITIAL, 0);
        }

        return value;
    }

    public bool CanShowInterstitialAtLocation(string location)
    {
        if (CanShowAnyInterstitial())
        {
            GameSettings gameSettings = Core.Utils.MonoSingleton<GameSettingsManager>.Instance.GetGameSettings();
                
            KangaObjects.GameSettings.AdSettings adsSettings = gameSettings.GetAdSettings();
            
            // The first entry whose location matches decides; a location with no entry falls
            // through to false.
            for (int i = 0; i < adsSettings.interstitialLocationSettings.Length; i++)
            {
                if (adsSettings.interstitialLocationSettings[i].location == location)
                {
                    return adsSettings.interstitialLocationSettings[i].canShow;
                }
            }
        }

        return false;
    }

    public void UpdateLastRewardAdTime(string location)
    {
        m_timeSinceLastRewardAd = Date.GetEpochTimeMills();
    }
}
