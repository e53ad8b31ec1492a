/*
 * Drives the game through scripted command lists passed to TestGame.Run, such as press, wait,
 * frames, show, back, pause and resume. Each test then checks screens found in the scene, saved
 * values, sent analytics events and the fake ad network's records. The shared arrays and
 * PlayToLevelTwo chain boot, the first-level win and the move to the next level, so most tests
 * start on level index 1. Tests also assign Settings fields and AdNetwork or reachability flags
 * partway through, and later steps in the same test depend on those changes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Core.Ads;
using Core.Utils;
using Kanga.Market;
using Services;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class RewardsTests
    {
        /// <summary>
        /// Three FTUE clicks win the first level. The closing 5-second wait comes before any
        /// win-screen press a caller sends next.
        /// </summary>
        private static readonly string[] WIN_FIRST_LEVEL = { "press FTUE.OnClick", "wait 1", "press FTUE.OnClick", "press FTUE.OnClick", "wait 5" };
        /// <summary>
        /// Three screen taps 1.5 seconds apart, used to clear the three-beat level reached after
        /// the first one.
        /// </summary>
        private static readonly string[] TAP_THREE_BEATS = { "press GameplayScreen.OnScreenPressed", "wait 1.5", "press GameplayScreen.OnScreenPressed", "wait 1.5", "press GameplayScreen.OnScreenPressed", "wait 5" };
        /// <summary>
        /// Two taps only two frames apart. The tests expect this to end the run as a failure whose
        /// cause is reported as collision.
        /// </summary>
        private static readonly string[] LOSE = { "press GameplayScreen.OnScreenPressed", "frames 2", "press GameplayScreen.OnScreenPressed", "wait 3" };
        /// <summary>
        /// Restarting from the pause menu counts as a fail for the current level, since each run
        /// raises the saved fail count by one.
        /// </summary>
        private static readonly string[] PAUSE_RESTART = { "press GameplayScreen.OnPausePressed", "press GameplayScreen.Pause_OnRestartPressed", "frames 10" };
        private const string NEXT_LEVEL = "press GameplayScreen.Win_OnNextLevelPressed false";

        /// <summary>
        /// Read again on every access. Tests read thresholds from it and also assign its fields
        /// mid-test, then expect the game to act on the new values.
        /// </summary>
        private static LooperServerObject.LooperGameSettings Settings => LooperGameSettingsManager.Instance.GetGameSettings();

        /// <summary>Boots on a fresh save, wins level 1 and goes on to level 2 (index 1, three beats).</summary>
        private static void PlayToLevelTwo()
        {
            TestGame.BootToFirstLevel();
            TestGame.Run(WIN_FIRST_LEVEL);
            // The ten frames let the next level load before the caller sends its first command.
            TestGame.Run(NEXT_LEVEL, "frames 10");
        }

        /// <summary>
        /// Checks only that a component of type T exists in the scene, not whether it is visible.
        /// </summary>
        private static bool Shown<T>() where T : Component => TestGame.Find<T>() != null;

        private static bool TutorialShown<T>() where T : Component
        {
            // Throws a NullReferenceException when no T is found, so call it only after Shown has
            // held. activeSelf reads the Tutorial child's own flag and ignores its parents.
            return TestGame.Find<T>().transform.Find("Tutorial").gameObject.activeSelf;
        }

        /// <summary>
        /// First throws when the event lacks the parameter, which fails the test instead of
        /// returning null. The value comes back boxed, so expected numbers must be the same type,
        /// for example int 1.
        /// </summary>
        private static object Param(AnalyticsBackEnd.SentEvent e, string name) => e.parameters.First(p => p.Key == name).Value;

        private static float TrackSpeed()
        {
            // Reads the track's private speed field by reflection. A renamed field makes GetField
            // return null and this throws; a field of another type fails the cast.
            return (float)typeof(Track).GetField("m_trackSpeed", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(TestGame.Find<Track>());
        }

        /// <summary>
        /// Fail counts are saved per level under the level index as a string, with 0 when nothing
        /// is stored. Level 2 is index 1.
        /// </summary>
        private static int Fails(int level) => SaveDataManager.GetInt("times_level_failed", level.ToString(), 0);

        #region Video rewards

        [Fact]
        public void VideoRewardWidgetsShowAfterEnoughFailsAndPressingThemChangesTheLevel()
        {
            PlayToLevelTwo();
            // Loses and retries until the fail count reaches the solution's threshold from
            // settings, so the number of losses follows the configuration. A threshold already met
            // skips the loop.
            while (Fails(1) < Settings.gameVideoRewards.solution.loseThreshold)
            {
                TestGame.Run(LOSE);
                TestGame.Run("press LevelFailedPopUp.OnRetryPressed", "frames 10");
            }

            // Once the solution threshold is reached, all three widgets are expected together.
            Assert.True(Shown<SlowDownWidget>() && Shown<HelpingHandWidget>() && Shown<SolutionWidget>());
            AnalyticsBackEnd.SentEvent offered = TestGame.Events("see_solution_offered").Last();
            // The event carries the zero-based index as level_number and the one-based, two-digit
            // name as level_id.
            Assert.Equal(1, Param(offered, "level_number"));
            Assert.Equal("level_02", Param(offered, "level_id"));

            float speed = TrackSpeed();
            TestGame.Run("press SlowDownWidget.PressedActivate", "frames 2");
            // After slow-down the track speed must equal the earlier speed times the configured
            // factor, to three decimal places.
            Assert.Equal(speed * Settings.gameVideoRewards.slowDown.value, TrackSpeed(), 3);

            TestGame.Run("press HelpingHandWidget.PressedActivate", "frames 2", "press SolutionWidget.PressedActivate", "frames 2");
            // The last three rewarded-video ids must appear in the order the widgets were pressed.
            Assert.Equal(new[] { "slowd_down_video_reward", "helping_hand_video_reward", "solution_reward" }, AdNetwork.RewardedVideosShown.TakeLast(3));
            Assert.Single(TestGame.Events("helping_hand_accepted"));
            Assert.Equal("level_02", Param(TestGame.Events("see_solution_accepted").Single(), "level_id"));
            // Each widget is expected to be gone once its reward has been used.
            Assert.False(Shown<SlowDownWidget>() || Shown<HelpingHandWidget>() || Shown<SolutionWidget>());
            Assert.Single(Object.FindObjectsOfType<Image>(), i => i.name == "Invalid");
            Assert.Equal(3, Object.FindObjectsOfType<Ball>().Length);

            // Two taps follow the rewards, and the level-complete screen is then expected.
            TestGame.Run("press GameplayScreen.OnScreenPressed", "wait 2", "press GameplayScreen.OnScreenPressed", "wait 4");
            Assert.NotNull(TestGame.Find<LevelCompleteScreen>());
        }

        [Fact]
        public void ALossCountsOnceReportsTheTouchAndItsRetryOrHomeLowersTheSpeedOnce()
        {
            PlayToLevelTwo();
            // Runs one loss and retry per fail up to the slow-down threshold. The offer event must
            // not appear until the loop has ended.
            for (int fails = 1; fails <= Settings.gameVideoRewards.slowDown.loseThreshold; fails++)
            {
                Assert.Empty(TestGame.Events("slow_down_offered"));
                // Captured before the loss so the drop can be checked per loss: each loss with its
                // retry must lower dynamic_difficulty by exactly one decrementSpeed.
                float speed = SaveDataManager.GetFloat("dynamic_difficulty", 0);
                TestGame.Run(LOSE);
                TestGame.Run("press LevelFailedPopUp.OnRetryPressed", "frames 10");
                Assert.Equal(fails, Fails(1));
                Assert.Equal(speed - Settings.dynamicDifficulty.decrementSpeed, SaveDataManager.GetFloat("dynamic_difficulty", 0), 3);
            }
            Assert.Single(TestGame.Events("slow_down_offered"));

            TestGame.Run(LOSE);
            TestGame.Run("press LevelFailedPopUp.OnHomePressed", "frames 10");
            Assert.NotNull(TestGame.Find<StartScreen>());
            // Skip(1) drops the single game-over event sent before these losses. The three
            // expected next_option values mean the loop ran twice before the final loss.
            IEnumerable<AnalyticsBackEnd.SentEvent> losses = TestGame.Events("looper_game_over_stats").Skip(1);
            Assert.Equal(new object[] { "retry", "retry", "home" }, losses.Select(e => Param(e, "next_option")));
            // Every counted loss, whether followed by retry or home, must report status failed
            // with cause collision.
            Assert.All(losses, e => Assert.Equal(("failed", "collision"), (Param(e, "status"), Param(e, "cause"))));
        }

        [Fact]
        public void EachWidgetShowsFromItsThresholdWithItsTutorialOnItsCountdownAndOnlyWhileItsConditionsHold()
        {
            PlayToLevelTwo();
            // One slot per fail from the second to the fourth. The fail count minus two gives the
            // index, so 2→0, 3→1 and 4→2.
            bool[] slowDownTutorial = new bool[3];
            for (int fails = 1; fails <= 4; fails++)
            {
                TestGame.Run(PAUSE_RESTART);
                Assert.Equal(fails, Fails(1));
                // The widget thresholds checked here are 2, 3 and 4 fails for slow-down, helping
                // hand and solution.
                Assert.Equal(fails >= 2, Shown<SlowDownWidget>());
                Assert.Equal(fails >= 3, Shown<HelpingHandWidget>());
                Assert.Equal(fails >= 4, Shown<SolutionWidget>());
                if (fails >= 2)
                {
                    slowDownTutorial[fails - 2] = TutorialShown<SlowDownWidget>();
                }
            }
            // The slow-down tutorial shows on its first and third appearances and is hidden on the
            // second.
            Assert.Equal(new[] { true, false, true }, slowDownTutorial);
            Assert.True(TutorialShown<SolutionWidget>());
            // Got it hides the solution tutorial without removing the widget.
            TestGame.Run("press SolutionWidget.PressedGotit");
            Assert.False(TutorialShown<SolutionWidget>());

            // A tap that starts play is expected to remove all three widgets.
            TestGame.Run("press GameplayScreen.OnScreenPressed");
            Assert.False(Shown<SlowDownWidget>() || Shown<HelpingHandWidget>() || Shown<SolutionWidget>());

            // Helping hand only while more than two beats remain; a used slow-down is not offered again.
            TestGame.Run(PAUSE_RESTART);
            // Both are activated in the same restart. On the next restart neither may return,
            // leaving only the solution widget.
            TestGame.Run("press HelpingHandWidget.PressedActivate", "press SlowDownWidget.PressedActivate");
            TestGame.Run(PAUSE_RESTART);
            Assert.False(Shown<HelpingHandWidget>() || Shown<SlowDownWidget>());
            Assert.True(Shown<SolutionWidget>());

            // Turning the solution off in settings takes effect from the next restart.
            Settings.gameVideoRewards.solution.active = false;
            TestGame.Run(PAUSE_RESTART);
            Assert.False(Shown<SolutionWidget>());

            // No video to show: nothing is offered.
            PlayToLevelTwo();
            // Nine fails on level index 1 is above every threshold seen here, so only the missing
            // video can suppress the widgets.
            SaveDataManager.SetInt("times_level_failed", "1", 9);
            AdNetwork.RewardedVideoAvailable = false;
            TestGame.Run(PAUSE_RESTART);
            Assert.False(Shown<SlowDownWidget>() || Shown<HelpingHandWidget>() || Shown<SolutionWidget>());

            // Level 1 never offers them.
            TestGame.BootToFirstLevel();
            // Level index 0 gets the same nine fails and still offers nothing, with no slow-down
            // offer event sent.
            SaveDataManager.SetInt("times_level_failed", "0", 9);
            TestGame.Run(PAUSE_RESTART);
            Assert.False(Shown<SlowDownWidget>() || Shown<HelpingHandWidget>() || Shown<SolutionWidget>());
            Assert.Empty(TestGame.Events("slow_down_offered"));
        }

        [Fact]
        public void AWidgetPressedWithoutNetworkOrAFinishedVideoGivesNothing()
        {
            PlayToLevelTwo();
            // Nine fails ensures every widget appears after the next restart.
            SaveDataManager.SetInt("times_level_failed", "1", 9);
            TestGame.Run(PAUSE_RESTART);

            UnityEngine.Application.internetReachability = NetworkReachability.NotReachable;
            TestGame.Run("press HelpingHandWidget.PressedActivate", "frames 2");
            // With no network, pressing a widget opens the no-connection popup instead of playing
            // a video.
            Assert.NotNull(TestGame.Find<PopupNoConnection>());
            // Reachability is restored before the popup is dismissed, so the later presses are
            // refused only because of the skipped video.
            UnityEngine.Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            TestGame.Run("press PopupNoConnection.OnOKPressed", "frames 2");

            // The skipped result stays in force for both presses that follow, since neither widget
            // grants its reward.
            AdNetwork.NextVideoResult = AdNetwork.VideoResult.Skipped;
            TestGame.Run("press HelpingHandWidget.PressedActivate", "press SolutionWidget.PressedActivate", "frames 2");

            Assert.Equal(0, VideoRewards.GetHelpingHandCount(1));
            Assert.False(VideoRewards.IsSolutionActive(1));
            Assert.True(Shown<HelpingHandWidget>() && Shown<SolutionWidget>());
            // No Ball objects may appear, because the solution must not start without a finished
            // video.
            Assert.Empty(Object.FindObjectsOfType<Ball>());
        }

        #endregion

        #region Missions

        [Fact]
        public void MissionCardShowsTheQuestWithProgressThatAWinAdvancesAndSwapsThroughAVideo()
        {
            TestGame.BootToFirstLevel();
            TestGame.Run(WIN_FIRST_LEVEL);
            // The show command returns a text dump of the UI, one entry per object in the form
            // Name [components] "text", which the Contains checks match against.
            string shown = TestGame.Run("press GameplayScreen.Win_OnHomePressed false", "frames 10", "show");
            Assert.Contains("Description [Text] \"Win 3 levels\"", shown);
            // The card appears at 0/3 right after the first-level win, so that win does not count
            // toward the quest.
            Assert.Contains("Progress [Text] \"0/3\"", shown);
            Assert.Contains("Reward [Text] \"50\"", shown);

            TestGame.Run("press StartScreen.OnPlayPressed", "frames 10", "press LevelSelectNormalCell@2.OnPressed", "frames 10");
            // This win from level select advances the quest to 1/3.
            TestGame.Run(TAP_THREE_BEATS);
            shown = TestGame.Run("press XPRewardScreen.OnClosePressed", "frames 5", "press GameplayScreen.Win_OnHomePressed false", "frames 10",
                "press LevelSelectScreenLooper.OnBackPressed", "frames 10", "show");
            Assert.Contains("Progress [Text] \"1/3\"", shown);

            // A swap plays the swap_mission rewarded video and reports the quest being left as
            // mission_id. The replacement quest starts at 0/1.
            shown = TestGame.Run("press MissionWidget.PressedSwapButton", "frames 10", "show");
            Assert.Contains("swap_mission", AdNetwork.RewardedVideosShown);
            Assert.Equal("win_3_levels", Param(TestGame.Events("mission_swap").Single(), "mission_id"));
            Assert.Contains("Description [Text] \"Visit the customise screen\"", shown);
            Assert.Contains("Progress [Text] \"0/1\"", shown);
            // Exactly one card must exist after the swap, so the rebuilt card does not sit beside
            // the old one.
            Assert.Single(Object.FindObjectsOfType<MissionWidget>());

            // Leaving the start screen while the completed card plays its animation still replaces
            // the quest, and the card comes back with the next one.
            string printed = TestGame.Run("press StartScreen.OnCustomisePressed", "frames 5", "back", "press StartScreen.OnCustomisePressed", "frames 5", "back", "frames 10");
            // The printed log must contain no exception from the interrupted animation.
            Assert.DoesNotContain("Exception", printed);
            Assert.Contains("Description [Text] \"Win 5 levels\"", TestGame.Run("show"));
            Assert.Single(Object.FindObjectsOfType<MissionWidget>());
        }

        [Fact]
        public void ACompletedMissionRewardsAndIsReplacedAndASwapNeedsAFinishedVideo()
        {
            TestGame.BootToFirstLevel();
            TestGame.Run(WIN_FIRST_LEVEL);
            // Swapping once right after the first win puts the visit-customise quest on the card
            // for the next step.
            TestGame.Run("press GameplayScreen.Win_OnHomePressed false", "frames 10", "press MissionWidget.PressedSwapButton", "frames 10");

            List<int> rewarded = new List<int>();
            // The handler is attached only around the visit, so the list records only that
            // mission's reward. It is removed right after so it does not outlive the test.
            MissionEvents.MissionIntEvent onRewarded = amount => rewarded.Add(amount);
            MissionEvents.MissionRewarded += onRewarded;
            string shown = TestGame.Run("press StartScreen.OnCustomisePressed", "frames 5", "back", "frames 10", "show");
            MissionEvents.MissionRewarded -= onRewarded;

            // Completing the visit pays 25 once, sends one mission_complete event and puts Win 5
            // levels in its place.
            Assert.Equal(new[] { 25 }, rewarded);
            AnalyticsBackEnd.SentEvent complete = TestGame.Events("mission_complete").Single();
            Assert.Equal("visit_customise", Param(complete, "mission_id"));
            Assert.Contains("Description [Text] \"Win 5 levels\"", shown);
            Assert.Equal(1, Quests.QuestSystem.Instance.GetActiveQuestCount());
            // One active and no completed quests: the finished quest is replaced instead of being
            // kept as completed.
            Assert.Equal(0, Quests.QuestSystem.Instance.GetCompletedQuestCount());

            // Neither a skipped video nor an unavailable one may swap the quest. The unavailable
            // case opens the no-connection popup.
            AdNetwork.NextVideoResult = AdNetwork.VideoResult.Skipped;
            TestGame.Run("press MissionWidget.PressedSwapButton", "frames 5");
            AdNetwork.RewardedVideoAvailable = false;
            TestGame.Run("press MissionWidget.PressedSwapButton", "frames 5");
            Assert.NotNull(TestGame.Find<PopupNoConnection>());
            Assert.Equal("win_5_levels", Quests.QuestSystem.Instance.GetActiveQuest(0).Id);

            AdNetwork.RewardedVideoAvailable = true;
            AdNetwork.NextVideoResult = AdNetwork.VideoResult.Finished;
            // Random quests are turned on so the swap is expected to bring a quest other than
            // win_5_levels.
            Settings.questSettings.shouldQuestsBeRandom = true;
            // The popup is dismissed first, then the swap runs with an available video that
            // finishes.
            TestGame.Run("press PopupNoConnection.OnOKPressed", "press MissionWidget.PressedSwapButton", "frames 5");
            Assert.NotEqual("win_5_levels", Quests.QuestSystem.Instance.GetActiveQuest(0).Id);
            Assert.Equal(1, Quests.QuestSystem.Instance.GetActiveQuestCount());
        }

        #endregion

        #region VIP subscription

        [Fact]
        public void SubscriptionPopupShowsAfterTheConfiguredWinsAndItsButtonsStayUnpaid()
        {
            TestGame.BootToFirstLevel();
            TestGame.Run(WIN_FIRST_LEVEL);
            TestGame.Run(NEXT_LEVEL, "frames 10");
            TestGame.Run(TAP_THREE_BEATS);
            TestGame.Run("press XPRewardScreen.OnClosePressed", "frames 5", NEXT_LEVEL, "frames 10");
            // No popup after the second win. It is expected only on the third.
            Assert.Null(TestGame.Find<LooperPopUpSubscription>());

            TestGame.Run(TAP_THREE_BEATS);
            string shown = TestGame.Run("show");
            Assert.Contains("VIPBeats [Text] \"3 exclusive VIP beats\"", shown);
            Assert.Contains("SpecialLevels [Text] \"All 2 special levels unlocked\"", shown);
            Assert.Contains("Monthly [Text, Button, PersistentCall] \"Monthly\"", shown);

            // Both purchase buttons log unpaid and leave the popup open, because paid mode is not
            // set in this test.
            string log = TestGame.Run("press LooperPopUpSubscription.OnSubsWeeklyPressed", "press LooperPopUpSubscription.OnSubscribeMonthPressed", "frames 2");
            Assert.Contains("store.vip.weekly: unpaid", log);
            Assert.Contains("store.vip.monthly: unpaid", log);
            Assert.NotNull(TestGame.Find<LooperPopUpSubscription>());

            TestGame.Run("press LooperPopUpSubscription.OnCloseButtonPressed", "frames 2");
            Assert.Null(TestGame.Find<LooperPopUpSubscription>());
            List<AnalyticsBackEnd.SentEvent> pressed = TestGame.Events("vip_in_game_popup");
            // Each press sends its own vip_in_game_popup event in the order week, month, close,
            // with its flag set to 1.
            Assert.Equal(new object[] { 1, 1, 1 }, new[] { Param(pressed[0], "week_pressed"), Param(pressed[1], "month_pressed"), Param(pressed[2], "close_pressed") });
        }

        [Fact]
        public void SubscriptionPopupShowsOnceAfterXWinsThenEveryYWinsUpToLoopTimes()
        {
            TestGame.BootToFirstLevel();
            List<int> shownAt = new List<int>();
            for (int wins = 1; wins <= 24; wins++)
            {
                // Sets the win counter directly before each check instead of playing levels, so
                // the schedule can be probed for 24 wins quickly.
                SaveDataManager.SetInt("CHALLENGES_COMPLETED", wins);
                if (LooperPopUpSubscription.CheckLooperShowPopUp())
                {
                    shownAt.Add(wins);
                    // Each shown popup is closed before the next check.
                    TestGame.Run("frames 1", "press LooperPopUpSubscription.OnCloseButtonPressed", "frames 1");
                }
            }
            // First at 3 wins, then every 4 wins, and never again after four shows even though the
            // loop runs to 24 wins.
            Assert.Equal(new[] { 3, 7, 11, 15 }, shownAt);
            // The saved show counter matches the four shows.
            Assert.Equal(4, SaveDataManager.GetInt("NUMBER_OF_POP_UPS_SHOWN", 0));

            Settings.subscriptionSettings.enabled = false;
            Assert.False(MonoSingleton<SubscriptionManager>.Instance.GetSubscriptionEnabled());
            SaveDataManager.SetInt("NUMBER_OF_POP_UPS_SHOWN", 0);
            // Once subscriptions are disabled in settings, the check refuses even with the show
            // counter reset to zero.
            Assert.False(LooperPopUpSubscription.CheckLooperShowPopUp());
        }

        [Fact]
        public void VIPButtonShowsEveryXCompletionsOnceTheInstallIsOldEnough()
        {
            TestGame.BootToFirstLevel();
            // With the counter preset to 2, the next completion would be due, so only the young
            // install can explain the missing button.
            SaveDataManager.SetInt("VIP_LEVEL_COMPLETE_BUTTON_SHOW_COUNT", 2);
            TestGame.Run(WIN_FIRST_LEVEL);
            string shown = TestGame.Run("show");
            Assert.DoesNotContain("\"Become VIP\"", shown);
            Assert.Contains("Customise [Text, Button, PersistentCall]", shown);
            // Without the button the counter still advances, from 2 to 3.
            Assert.Equal(3, SaveDataManager.GetInt("VIP_LEVEL_COMPLETE_BUTTON_SHOW_COUNT", 0));

            SaveDataManager.SetInt("VIP_LEVEL_COMPLETE_BUTTON_SHOW_COUNT", 2);
            // The install time moves back two days, 2 × 24 × 3600 × 1000 = 172,800,000 ms, so the
            // install counts as old enough.
            SaveDataManager.SetLong(BucketCore.INSTALL_TIME, Date.GetEpochTimeMills() - 2L * 24 * 3600 * 1000);
            TestGame.Run("press GameplayScreen.Win_OnRestartPressed", "frames 10", "press GameplayScreen.OnScreenPressed", "wait 1", "press GameplayScreen.OnScreenPressed", "wait 5");
            shown = TestGame.Run("show");
            Assert.Contains("VIP [Text, Button, VIPButton, PersistentCall] \"Become VIP\"", shown);
            Assert.DoesNotContain("Customise [Text, Button, PersistentCall]", shown);
            // Showing the button takes the Customise button's place and resets the counter to 0.
            Assert.Equal(0, SaveDataManager.GetInt("VIP_LEVEL_COMPLETE_BUTTON_SHOW_COUNT", -1));
        }

        [Fact]
        public void TheVIPButtonAndTheCustomiseHeaderOpenTheOfferWhoseCloseReachesTheirScreens()
        {
            TestGame.BootToFirstLevel();
            SaveDataManager.SetInt("VIP_LEVEL_COMPLETE_BUTTON_SHOW_COUNT", 2);
            // The same preset and two-day-old install as above make the VIP button show on this
            // first win.
            SaveDataManager.SetLong(BucketCore.INSTALL_TIME, Date.GetEpochTimeMills() - 2L * 24 * 3600 * 1000);
            TestGame.Run(WIN_FIRST_LEVEL);
            TestGame.Run("press VIPButton.OnPressed", "frames 2");
            Assert.NotNull(TestGame.Find<LooperPopUpSubscription>());
            TestGame.Run("press LooperPopUpSubscription.OnCloseButtonPressed", "frames 2");
            Assert.Null(TestGame.Find<LooperPopUpSubscription>());
            Assert.Contains("\"Become VIP\"", TestGame.Run("show"));

            // The customise screen's header opens it too; a subscription bought there rebuilds that
            // screen without the header and gives the win screen's VIP place back to Customise.
            TestGame.Run("press GameplayScreen.OnCustomisePressed", "frames 2");
            // The reference is taken before the purchase so the old screen object can be checked
            // afterwards.
            MonoCategoryCustomiseScreen customise = TestGame.Find<MonoCategoryCustomiseScreen>();
            Services.AppStore.SetPaidForTest(true);
            TestGame.Run("press VIPButton.OnPressed", "frames 2", "press LooperPopUpSubscription.OnSubsWeeklyPressed", "frames 2");
            // Unity's overloaded == treats a destroyed object as null. The check therefore shows
            // that the screen held before the purchase was destroyed and rebuilt.
            Assert.True(customise == null);
            Assert.DoesNotContain("\"Become VIP\"", TestGame.Run("show"));
            TestGame.Run("press MonoCategoryCustomiseScreen.OnBackButtonPressed", "frames 2");
            Assert.Contains("Customise [Text, Button, PersistentCall] \"Customise\"", TestGame.Run("show"));
            // One press and one show came from the win screen's button, and one of each from the
            // customise header.
            Assert.Equal(2, TestGame.Events("vip_pressed").Count);
            Assert.Equal(2, TestGame.Events("vip_shown").Count);
        }

        [Fact]
        public void TheBootShowsTheFullScreenOfferUnlessASubscriptionIsOwned()
        {
            int closed = 0;
            System.Action onClosed = () => closed++;
            // The handler counts close events. The finally block removes it even when an assertion
            // throws.
            UIEvents.SubscriptionClosed += onClosed;
            try
            {
                TestGame.Boot(keepBootOffer: true);
                string shown = TestGame.Run("frames 2", "show");
                Assert.Contains("VIPBeats [Text] \"3 exclusive VIP beats\"", shown);
                // The full-screen offer shows its price as text.
                Assert.Contains("Cost [Text] \"$2.99\"", shown);
                Assert.Single(TestGame.Events("vip_boot_shown"));

                // Paid mode is off, so subscribing only logs unpaid, and one button-press event is
                // sent.
                Assert.Contains("store.vip.weekly: unpaid", TestGame.Run("press PopUpSubscriptionFullScreen.OnSubscribePressed", "frames 2"));
                Assert.Single(TestGame.Events("vip_boot_button_pressed"));
                UnityEngine.Application.internetReachability = NetworkReachability.NotReachable;
                // Pressing subscribe offline goes through the no-connection popup without any
                // error in the log, and the offer stays open.
                Assert.DoesNotContain("error", TestGame.Run("press PopUpSubscriptionFullScreen.OnSubscribePressed", "frames 2", "press PopupNoConnection.OnOKPressed", "frames 2"));
                Assert.NotNull(TestGame.Find<PopUpSubscriptionFullScreen>());
                TestGame.Run("press PopUpSubscriptionFullScreen.OnCloseButtonPressed", "frames 2");
                Assert.Null(TestGame.Find<PopUpSubscriptionFullScreen>());
                // Closing the offer raises SubscriptionClosed exactly once.
                Assert.Equal(1, closed);
            }
            finally
            {
                UIEvents.SubscriptionClosed -= onClosed;
            }

            // This boot keeps the save. The weekly purchase is made before any frame runs, and no
            // offer or vip_boot_shown event is then expected.
            TestGame.Boot(keepSave: true, keepBootOffer: true);
            Services.AppStore.SetPaidForTest(true);
            Services.AppStore.Purchase("store.vip.weekly");
            TestGame.Run("frames 2");
            Assert.Null(TestGame.Find<PopUpSubscriptionFullScreen>());
            Assert.Empty(TestGame.Events("vip_boot_shown"));
        }

        [Fact]
        public void ASubscriberGetsVIPTracksOnTheListedLevelsAndTheSolutionWithoutAVideo()
        {
            TestGame.BootToFirstLevel();
            // One win short of the popup threshold, so the first-level win brings the in-game
            // subscription popup.
            SaveDataManager.SetInt("CHALLENGES_COMPLETED", Settings.looperSubscriptionSettings.showOnceAfterXWins - 1);
            TestGame.Run(WIN_FIRST_LEVEL);
            Services.AppStore.SetPaidForTest(true);
            // With paid mode on, the weekly press completes the purchase and the popup closes.
            TestGame.Run("press LooperPopUpSubscription.OnSubsWeeklyPressed", "frames 2");
            Assert.Null(TestGame.Find<LooperPopUpSubscription>());
            Assert.True(LooperProducts.HasSubscriptionProduct());

            // Level 2 (index 1) is not listed: its own music. The solution needs no video.
            TestGame.Run(NEXT_LEVEL, "frames 10");
            // Level index 1 keeps its own Default_ track.
            Assert.StartsWith("Default_", TestGame.Find<Level>().GetComponent<AudioSource>().clip.name);
            // On a fresh save with no fails, the solution widget shows for the subscriber anyway,
            // without its video icon.
            Assert.True(Shown<SolutionWidget>());
            Assert.False(TestGame.Find<SolutionWidget>().transform.Find("VideoIcon").gameObject.activeSelf);
            int videos = AdNetwork.RewardedVideosShown.Count;
            TestGame.Run("press SolutionWidget.PressedActivate", "frames 2");
            // Activation plays no video: the count of rewarded videos is unchanged and the
            // accepted event carries vip 1.
            Assert.Equal(videos, AdNetwork.RewardedVideosShown.Count);
            Assert.Equal(1, Param(TestGame.Events("see_solution_accepted").Single(), "vip"));
            Assert.Equal(3, Object.FindObjectsOfType<Ball>().Length);

            // Level 3 (index 2) is listed: a VIP track.
            TestGame.Run(TAP_THREE_BEATS);
            TestGame.Run("press XPRewardScreen.OnClosePressed", "frames 5", NEXT_LEVEL, "frames 10");
            // Level index 2 plays a track whose clip name starts with VIPTrack.
            Assert.StartsWith("VIPTrack", TestGame.Find<Level>().GetComponent<AudioSource>().clip.name);
        }

        #endregion

        #region Interstitials and notifications

        [Fact]
        public void PauseSchedulesTheNotificationsResumeCancelsThemAndAnInterstitialShowsWhenDue()
        {
            TestGame.BootToFirstLevel();
            // Both fake lists are cleared so only this pause and resume are counted.
            PushNotifications.Scheduled.Clear();
            PushNotifications.Cancelled.Clear();

            TestGame.Run("pause");
            // Pausing schedules one notification per settings entry, with delays in the same order
            // as the settings.
            Assert.Equal(Settings.pushNotificationInfos.Select(p => p.timeInMilliSeconds), PushNotifications.Scheduled.Select(n => n.delayMs));
            Assert.Equal("Your beats miss you", PushNotifications.Scheduled[0].title);
            // The message is checked through the text manager, so the expected text follows the
            // settings key.
            Assert.Equal(Core.Localisation.TextManager.Get(Settings.pushNotificationInfos[1].message), PushNotifications.Scheduled[1].message);

            TestGame.Run("resume");
            Assert.Empty(PushNotifications.Scheduled);
            // Resuming empties the scheduled list and records two cancellations.
            Assert.Equal(2, PushNotifications.Cancelled.Count);

            // The 61-second wait passes the interstitial delays checked in the next test, so
            // pause-home shows the pause_home interstitial before the start screen.
            string log = TestGame.Run("wait 61", "press GameplayScreen.OnPausePressed", "press GameplayScreen.Pause_OnHomePressed", "frames 5");
            Assert.Contains("[Ads] interstitial pause_home", log);
            Assert.NotNull(TestGame.Find<StartScreen>());
        }

        private static bool ShowsInterstitial(string location)
        {
            // The interstitial count is read before the call, so the return value shows only
            // whether this call added one.
            int before = AdNetwork.InterstitialsShown.Count;
            bool called = false;
            GameSettingsUtils.ShowGameInterstitial(location, () => called = true);
            // The callback must run on every call, shown or refused, so callers can always
            // continue. The check needs it to run before ShowGameInterstitial returns.
            Assert.True(called);
            return AdNetwork.InterstitialsShown.Count > before;
        }

        [Fact]
        public void EachInterstitialConditionAloneRefusesTheInterstitial()
        {
            TestGame.BootToFirstLevel();
            // Thirty-one seconds into a first launch is still inside the first-launch delay.
            TestGame.Run("wait 31");
            Assert.False(ShowsInterstitial("pause_home"));      // first launch: its own delay
            TestGame.Run("wait 30");
            // At 61 seconds, with five games counted since the last interstitial, the interstitial
            // shows and the counter is reset to 0.
            PlayerPrefs.SetInt(GameSettingsUtils.GAMES_SINCE_LAST_INTERSTITIAL, 5);
            Assert.True(ShowsInterstitial("pause_home"));
            Assert.Equal(0, PlayerPrefs.GetInt(GameSettingsUtils.GAMES_SINCE_LAST_INTERSTITIAL));
            // An immediate second request falls inside the global cool-down.
            Assert.False(ShowsInterstitial("pause_home"));      // global cool-down

            TestGame.Boot(keepSave: true);
            TestGame.Run("frames 10");
            // A boot that keeps the save is not a first launch, yet ten frames in, the start delay
            // still refuses.
            Assert.False(ShowsInterstitial("pause_home"));      // start delay
            TestGame.Run("wait 31");
            // After 31 seconds each remaining condition is tried alone: an unknown location, a
            // location with canShow off, and no interstitial available.
            Assert.False(ShowsInterstitial("no_such_location"));
            Settings.adSettings.interstitialLocationSettings.First(l => l.location == "you_win_home").canShow = false;
            Assert.False(ShowsInterstitial("you_win_home"));
            AdNetwork.InterstitialAvailable = false;
            Assert.False(ShowsInterstitial("pause_home"));
            AdNetwork.InterstitialAvailable = true;
            Assert.True(ShowsInterstitial("pause_home"));

            // A cool-down of -1 is passed even within the same millisecond.
            Settings.adSettings.interstitialGlobalCoolDown = -1;
            // A user-requested rewarded ad starts the reward-ad cool-down, which refuses the next
            // interstitial until that cool-down is also set to -1.
            MonoSingleton<AdsManager>.Instance.ShowUserRequestedAd(result => { }, "swap_mission");
            Assert.False(ShowsInterstitial("pause_home"));      // reward-ad cool-down
            Settings.adSettings.rewardAdInterstitialCooldown = -1;
            Assert.True(ShowsInterstitial("pause_home"));

            Services.AppStore.SetPaidForTest(true);
            // With paid mode on, buying no-ads makes every later interstitial request refused.
            MonoSingleton<ProductManager>.Instance.BuyNoAds((product, result) => { });
            Assert.False(ShowsInterstitial("pause_home"));      // no ads bought
        }

        #endregion
    }
}
