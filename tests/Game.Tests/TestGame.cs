using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Player;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Starts the program as the Player does and drives it with the Player's commands. The engine and
    /// the game keep static state for the life of a process, so each start first resets what a new
    /// process would not have (the session's statics and the stand-ins' records).
    /// </summary>
    public static class TestGame
    {
        private static readonly string s_folder = Path.Combine(Path.GetTempPath(), "looper-tests-" + Environment.ProcessId);

        private static readonly (Type type, string field, object value)[] SESSION_STATICS =
        {
            (typeof(Core.Utils.PopupBase), "s_popupsActive", 0),
            (typeof(Core.Utils.PopupBase), "s_popupPending", false),
            (typeof(PopUpSubscription), "s_shownThisSession", false),
            (typeof(UI.Popups.CrossPromotionInterstitialPopup), "s_triedThisSession", false),
            (typeof(S3Manager), "s_waitTime", 2f),
            (typeof(DebuggingGUI), "m_isInvincible", false),
            (typeof(GameSettingsUtils), "m_timeSinceLastInterstitial", 0L),
            (typeof(GameSettingsUtils), "m_timeSinceLastRewardAd", 0L),
            (typeof(Core.Events.GeneralEvents), "SystemBackPressed", null),
        };

        /// <summary>
        /// Starts the program on a fresh save, or on the save of the last start. Unless the test
        /// keeps the full-screen VIP offer of the boot, the first frame is run and the offer closed.
        /// </summary>
        public static void Boot(bool keepSave = false, bool keepBootOffer = false)
        {
            Engine.Reset();
            foreach ((Type type, string field, object value) in SESSION_STATICS)
            {
                type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).SetValue(null, value);
            }
            foreach (string set in new[] { "s_helpingHandCount", "s_slowDownActive", "s_solutionWidget" })
            {
                object collection = typeof(VideoRewards).GetField(set, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
                collection.GetType().GetMethod("Clear").Invoke(collection, null);
            }
            Services.AppStore.SetPaidForTest(false);
            Services.AdNetwork.RewardedVideoAvailable = true;
            Services.AdNetwork.InterstitialAvailable = true;
            Services.AdNetwork.NextVideoResult = Services.AdNetwork.VideoResult.Finished;
            Services.AnalyticsBackEnd.Sent.Clear();
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

            Directory.CreateDirectory(s_folder);
            string prefs = Path.Combine(s_folder, "prefs.json");
            if (!keepSave)
            {
                File.Delete(prefs);
            }
            PlayerPrefs.FilePath = prefs;
            Host.Start();
            if (!keepBootOffer)
            {
                Run("frames 1", "press PopUpSubscriptionFullScreen.OnCloseButtonPressed");
            }
        }

        /// <summary>Runs Player commands, one a line; returns what they printed.</summary>
        public static string Run(params string[] lines)
        {
            string printed = "";
            foreach (string line in lines)
            {
                printed += Host.Run(line);
            }
            return printed;
        }

        /// <summary>Boots on a fresh save and answers the consent popup, so the game is on level 1.</summary>
        public static void BootToFirstLevel()
        {
            Boot();
            Run("frames 10", "press PopUpGDPR.OnAgreePressed false", "frames 10");
        }

        public static T Find<T>() where T : UnityEngine.Object
        {
            return UnityEngine.Object.FindObjectOfType<T>();
        }

        /// <summary>The analytics events of that name sent since the start.</summary>
        public static List<Services.AnalyticsBackEnd.SentEvent> Events(string name)
        {
            return Services.AnalyticsBackEnd.Sent.FindAll(e => e.name == name);
        }
    }
}
