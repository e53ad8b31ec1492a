/*
 * Integration tests that boot the whole game through TestGame, drive it with scripted commands,
 * and check what reaches the save, the settings, the level list and the screens. Boots are pointed
 * at edited server data through LOOPER_SERVER_DATA and at a folder of web files through
 * LOOPER_WWW_DIR. The helpers build throwaway copies of the bundled ServerData folder with one
 * edit each, swap an environment variable for the length of a call, and capture console output. A
 * boot with keepSave carries the previous boot's save into the next one, which is how persistence,
 * caching and one-time popups are checked.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Core.Utils;
using Kanga;
using Kanga.Market;
using Kanga.Save;
using KangaObjects;
using LooperServerObject;
using UI.Popups;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class DataTests
    {
        /// <summary>
        /// Names of the environment variables the tests set around a boot: one points it at a
        /// server data folder, the other at a folder of web files.
        /// </summary>
        private const string SERVER_DATA = "LOOPER_SERVER_DATA";
        private const string WWW_DIR = "LOOPER_WWW_DIR";
        /// <summary>
        /// Sub-key under which the save's server cache holds the levels answer; ageCache rewrites
        /// the time stored at its start.
        /// </summary>
        private const string LEVELS_CACHE = "GET:harmony/levels";

        #region Helpers

        /// <summary>A new temp folder; with edit, a copy of the server data folder changed by edit.</summary>
        private static string Folder(Action<string> edit = null)
        {
            // Each call makes a new GUID-named folder under a per-process parent in the temp
            // directory, so no two tests share files.
            string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "looper-tests-" + Environment.ProcessId, Guid.NewGuid().ToString("N"))).FullName;
            if (edit != null)
            {
                // ServerData is read from the test output directory and only its top-level files
                // are copied; edit then works on the copy, leaving the bundled data as it is.
                foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "ServerData")))
                {
                    File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
                }
                edit(folder);
            }
            return folder;
        }

        private static void EditSettings(string folder, Action<JsonObject> edit)
        {
            // The settings file holds a JSON array of documents and only the first one is edited;
            // ToJsonString writes the result back compact, not in its old layout.
            string file = Path.Combine(folder, "game_settings.json");
            JsonArray documents = JsonNode.Parse(File.ReadAllText(file)).AsArray();
            edit(documents[0].AsObject());
            File.WriteAllText(file, documents.ToJsonString());
        }

        private static void WithEnv(string name, string value, Action body)
        {
            // If the variable was unset, old is null and the restore removes it again, so the
            // process is left as it was found.
            string old = Environment.GetEnvironmentVariable(name);
            Environment.SetEnvironmentVariable(name, value);
            // The finally restores the value even when an assertion inside body throws, so a
            // failed test does not leave later boots pointed at its folder.
            try
            {
                body();
            }
            finally
            {
                Environment.SetEnvironmentVariable(name, old);
            }
        }

        private static string Printed(Action body)
        {
            // Console.Out is process-wide: anything printed by any code while body runs lands in
            // the buffer, and the original writer is put back before the text is read.
            TextWriter output = Console.Out;
            StringWriter captured = new StringWriter();
            Console.SetOut(captured);
            try
            {
                body();
            }
            finally
            {
                Console.SetOut(output);
            }
            return captured.ToString();
        }

        private static string TextOf(Component root, string path)
        {
            // Transform.Find walks slash-separated child names; a missing path or a missing Text
            // fails here with a null reference rather than an assertion.
            return root.transform.Find(path).GetComponent<Text>().text;
        }

        #endregion

        [Fact]
        public void ProgressXPDifficultyTogglesAndPlayerIDSurviveARestart()
        {
            // The tutorial overlay is tapped three times and the waits let the first level play
            // out, since the asserts below expect level 0 completed and 20 XP; the pause, audio
            // and haptic presses set toggles that must come back after the reboot.
            TestGame.BootToFirstLevel();
            TestGame.Run("press FTUE.OnClick", "wait 1", "press FTUE.OnClick", "wait 1", "press FTUE.OnClick", "wait 6",
                "press GameplayScreen.Win_OnNextLevelPressed false", "frames 30", "press GameplayScreen.OnPausePressed",
                "press GameplayScreen.ToggleAudio", "press GameplayScreen.OnHapticPressed");
            // Taken before the reboot, so the last assert shows the ID is read back from the save
            // rather than made anew.
            string playerID = MonoSingleton<PlayerHandler>.Instance.GetPlayerID();

            // The tutorial is done, so this boot lands on the start screen, whose play button
            // leads to level select.
            TestGame.Boot(keepSave: true);
            string shown = TestGame.Run("frames 120", "press StartScreen.OnPlayPressed", "frames 60", "show");

            Assert.NotNull(TestGame.Find<LevelSelectScreenLooper>());
            Assert.Contains("20/40", shown);
            LevelManager levels = MonoSingleton<LevelManager>.Instance;
            // Completing a level unlocks only the next one: index 0 completed, 1 unlocked, 2 still
            // locked.
            Assert.Equal(BucketProgress.LevelState.COMPLETED, levels.GetLevelState(0));
            Assert.Equal(BucketProgress.LevelState.UNLOCKED, levels.GetLevelState(1));
            Assert.Equal(BucketProgress.LevelState.LOCKED, levels.GetLevelState(2));
            Assert.Equal(20, MonoSingleton<Core.XP.XPManager>.Instance.GetXP());
            // Compared to three decimals because the float read back need not be exactly 1.1.
            Assert.Equal(1.1f, SaveDataManager.GetFloat(BucketGameplay.DYNAMIC_DIFFICULTY_SPEED, 0f), 3);
            Assert.False(MonoSingleton<Core.Audio.AudioManager>.Instance.AudioEnabled);
            Assert.False(MonoSingleton<HapticFeedbackManager>.Instance.HapticEnabled);
            Assert.Equal(playerID, MonoSingleton<PlayerHandler>.Instance.GetPlayerID());
            Assert.Null(TestGame.Find<PopUpGDPR>());
        }

        [Fact]
        public void SubKeysAreOwnEntriesUnregisteredKeysAreRefusedAndAKeyRegistersOnce()
        {
            TestGame.Boot();

            // A sub-key is stored as its own PlayerPrefs entry named key, a dot, then the sub-key,
            // here LEVEL_STATE.7; the unset sub-key 8 reads the default and the bare key gets no
            // entry.
            SaveDataManager.SetInt(BucketProgress.LEVEL_STATE, "7", 2);
            Assert.Equal(2, PlayerPrefs.GetInt(BucketProgress.LEVEL_STATE + ".7"));
            Assert.Equal(0, SaveDataManager.GetInt(BucketProgress.LEVEL_STATE, "8", 0));
            Assert.False(PlayerPrefs.HasKey(BucketProgress.LEVEL_STATE));

            // A key in no registered bucket is dropped on write, and reading it returns the
            // caller's default.
            SaveDataManager.SetInt("not_registered", 5);
            Assert.False(PlayerPrefs.HasKey("not_registered"));
            Assert.Equal(7, SaveDataManager.GetInt("not_registered", 7));

            // AddBucket is private, so reflection reaches it; MethodInfo.Invoke wraps whatever the
            // method throws in TargetInvocationException, so the ArgumentException for a
            // BucketProgress registered a second time is the inner exception.
            MethodInfo addBucket = typeof(SaveDataManager).GetMethod("AddBucket", BindingFlags.Instance | BindingFlags.NonPublic);
            TargetInvocationException thrown = Assert.Throws<TargetInvocationException>(() => addBucket.Invoke(LooperSaveManager.Instance, new object[] { new BucketProgress(), false }));
            Assert.IsType<ArgumentException>(thrown.InnerException);
        }

        [Fact]
        public void TheServerGameDocumentFillsTheSettingsThroughTheirMappings()
        {
            TestGame.Boot();

            // Both managers must hand out the same instance, so a change made through one is seen
            // through the other.
            LooperGameSettings settings = LooperGameSettingsManager.Instance.GetGameSettings();
            Assert.Same(settings, MonoSingleton<GameSettingsManager>.Instance.GetGameSettings());
            // Each assert checks a different kind of mapping from the server game document: nested
            // objects, arrays of objects, string and int arrays, plain numbers and strings.
            Assert.Equal(0.7f, settings.gameVideoRewards.slowDown.value);
            Assert.Equal(3, settings.gameVideoRewards.helpingHand.loseThreshold);
            Assert.Equal(1.5f, settings.dynamicDifficulty.maxSpeed);
            Assert.Equal("you_win_home", settings.adsSettings.interstitialLocations[2].location);
            Assert.Equal(new[] { "rare", "epic" }, settings.specialLevelGiveAwayRarityCodes);
            Assert.Equal(new[] { 2, 5, 8, 12, 15, 18 }, settings.looperSubscriptionSettings.levelsToUseVIPTracksOn);
            Assert.Equal(5000, settings.nextLevelAutoPressTime);
            Assert.Equal("Push.Title2", settings.pushNotificationInfos[1].title);
            Assert.Equal("https://example.com/terms", settings.gdpr.bodyLinks[1].link);
            // Not in the document: the default stays.
            Assert.Equal(5000, settings.resumeLevelLostSessionPausedDuration);
        }

        [Fact]
        public void LevelsComeFromTheCacheFirstThenFromTheServerInTheLevelOrder()
        {
            // record runs on every LevelsUpdated and notes which level is first at that moment, so
            // the list traces each update in order.
            List<string> firstLevels = new List<string>();
            GameEvents.EventDelegate record = () => firstLevels.Add(MonoSingleton<LevelManager>.Instance.GetLevel(0).objectID);
            // The cached answer is a JSON object that starts with its time; setting that to 0 is
            // what the boots below rely on to load the cache and still ask the server again.
            Action ageCache = () => SaveDataManager.SetString(BucketKanga.SERVER_CACHE, LEVELS_CACHE,
                Regex.Replace(SaveDataManager.GetString(BucketKanga.SERVER_CACHE, LEVELS_CACHE, null), "^\\{\"time\":\\d+", "{\"time\":0"));
            // A copy of the server data whose last level_order document lists level_20 down to
            // level_01; the 00 format pads to two digits, so 5 gives level_05.
            string reversed = Folder(folder =>
            {
                string file = Path.Combine(folder, "harmony_levels.json");
                JsonArray documents = JsonNode.Parse(File.ReadAllText(file)).AsArray();
                JsonArray order = documents.Last(d => (string)d["type"] == "level_order")["order"].AsArray();
                order.Clear();
                for (int i = 20; i >= 1; i--)
                {
                    order.Add("level_" + i.ToString("00"));
                }
                File.WriteAllText(file, documents.ToJsonString());
            });
            // A copy of the server data without the levels file, so the levels request fails.
            string noLevels = Folder(folder => File.Delete(Path.Combine(folder, "harmony_levels.json")));

            // GameEvents is static: the handler is added before the first boot so it misses no
            // update, and it is removed in finally so it does not outlive the test.
            GameEvents.LevelsUpdated += record;
            try
            {
                // Fresh save and no cache: a single update, from the server, in the file's order,
                // with 20 levels.
                TestGame.Boot();
                Assert.Equal(new[] { "level_01" }, firstLevels);
                Assert.Equal(20, MonoSingleton<LevelManager>.Instance.GetNumLevels());
                Assert.Equal("level_20", MonoSingleton<LevelManager>.Instance.GetLevel(19).objectID);

                ageCache();
                firstLevels.Clear();
                // Trace: the aged cache gives level_01 first, then the server answers with the
                // reversed order and level_20 comes first.
                WithEnv(SERVER_DATA, reversed, () => TestGame.Boot(keepSave: true));
                Assert.Equal(new[] { "level_01", "level_20" }, firstLevels);

                // A failed request reaches the level manager, and the cached levels stay.
                ageCache();
                firstLevels.Clear();
                // The cache now holds the reversed order, so its one update has level_20 first;
                // the failed request adds no update and only prints its error.
                string printed = Printed(() => WithEnv(SERVER_DATA, noLevels, () => TestGame.Boot(keepSave: true)));
                Assert.Equal(new[] { "level_20" }, firstLevels);
                Assert.Equal(20, MonoSingleton<LevelManager>.Instance.GetNumLevels());
                Assert.Contains("Levels request failed", printed);
            }
            finally
            {
                GameEvents.LevelsUpdated -= record;
            }
        }

        [Fact]
        public void ALevelWhoseCurveIsMissingIsBuiltWithoutTracksAndRuns()
        {
            // A copy of the server data where level_01 names a track resource that does not exist.
            string noCurve = Folder(folder =>
            {
                string file = Path.Combine(folder, "harmony_levels.json");
                JsonArray documents = JsonNode.Parse(File.ReadAllText(file)).AsArray();
                documents.First(d => (string)d["objectID"] == "level_01")["svg_file_resource_id"] = "no_such_track";
                File.WriteAllText(file, documents.ToJsonString());
            });

            // Output is captured for the whole boot and the three frames, so an exception that is
            // only logged still fails the test.
            string printed = Printed(() => WithEnv(SERVER_DATA, noCurve, () =>
            {
                TestGame.BootToFirstLevel();
                TestGame.Run("frames 3");
            }));
            Assert.NotNull(TestGame.Find<GameplayScreen>());
            // Not a single Track object: the level is built without tracks instead of failing.
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<Track>());
            Assert.DoesNotContain("Exception", printed);
        }

        [Fact]
        public void RemoteSettingsFillTheSettingsAndAnEmptyAnswerIsRetriedAfter2Then4Then8Seconds()
        {
            // An empty folder serves as the web root; the config file is in place before the boot,
            // while the challenges file is added only after the first tries.
            string www = Folder();
            string tens = Directory.CreateDirectory(Path.Combine(www, "ellavio-live", "Tens")).FullName;
            File.WriteAllText(Path.Combine(tens, "TensConfig-1.2.8.1691.json"), "{\"abGroup\": \"B\", \"dynamicDifficulty\": {\"maxSpeed\": 2.0}}");
            string challenges = "{\"challenges\": []}";
            List<string> received = new List<string>();
            // S3Manager's event is static, so the handler is removed in finally.
            S3Manager.RecievedChallengesDelegate record = data => received.Add(data);

            S3Manager.OnRecievedChallenges += record;
            try
            {
                WithEnv(WWW_DIR, www, () =>
                {
                    TestGame.Boot();
                    TestGame.Run("frames 2");

                    // The remote config carries only abGroup and a dynamicDifficulty object
                    // holding maxSpeed; the asserts expect minSpeed 0 beside it, while
                    // gameVideoRewards, absent from the remote file, keeps the server value 0.7.
                    LooperGameSettings settings = LooperGameSettingsManager.Instance.GetGameSettings();
                    Assert.Equal("B", settings.abGroup);
                    Assert.Equal(2.0f, settings.dynamicDifficulty.maxSpeed);
                    Assert.Equal(0f, settings.dynamicDifficulty.minSpeed);
                    Assert.Equal(0.7f, settings.gameVideoRewards.slowDown.value);

                    // Tries at 0, 2 and 6 s find nothing; the file is there for the try at 14 s.
                    TestGame.Run("wait 6.5");
                    File.WriteAllText(Path.Combine(tens, "TensChallenges-1.0.json"), challenges);
                    // Delays of 2, 4 and 8 s place the tries at 0, 2, 6 and 14 s: after 6.5 and 7
                    // more the clock is near 13.5 s, short of the try at 14, and the next second
                    // passes it.
                    TestGame.Run("wait 7");
                    Assert.Empty(received);
                    TestGame.Run("wait 1");
                    Assert.Equal(new[] { challenges }, received);
                });
            }
            finally
            {
                S3Manager.OnRecievedChallenges -= record;
            }
        }

        /// <summary>
        /// The cases bracket the client's version: 1.2.8.1691 and anything lower give no popup,
        /// 1.2.8.1692 gives one, and so does 1.10, so versions compare part by part as numbers (10
        /// above 2), not as text; 1.2.8, with a part fewer, counts as lower.
        /// </summary>
        [Theory]
        [InlineData("1.2.0", false)]
        [InlineData("1.2.8", false)]
        [InlineData("1.2.8.1691", false)]
        [InlineData("1.2.8.1692", true)]
        [InlineData("1.10", true)]
        public void AMinimumVersionAboveTheClientsShowsTheUpgradePopupThatNothingCloses(string minimumVersion, bool upgrade)
        {
            // server.json with the given minimum version and a news message is written into a copy
            // of the server data.
            string data = Folder(folder => File.WriteAllText(Path.Combine(folder, "server.json"),
                "{\"minimumVersion\": \"" + minimumVersion + "\", \"message\": {\"title\": \"News\", \"body\": \"New levels are out\"}}"));

            WithEnv(SERVER_DATA, data, () =>
            {
                TestGame.Boot();
                // When the upgrade popup shows, neither back nor the upgrade button closes it; the
                // upgrade press only prints an OpenURL line.
                string printed = TestGame.Run("frames 5", "show", "back", "press PopupForceUpgrade.OnUpgradePressed", "frames 5");

                Assert.Equal(upgrade, TestGame.Find<PopupForceUpgrade>() != null);
                Assert.Equal(upgrade, printed.Contains("[OpenURL] http://onelink.to/example"));
                // One forced_upgrade_popup event when the popup shows, none when it does not.
                Assert.Equal(upgrade ? 1 : 0, TestGame.Events("forced_upgrade_popup").Count);
                // Without an upgrade, the server's message and the consent popup show.
                Assert.Equal(!upgrade, printed.Contains("Title [Text] \"News\""));
                Assert.Equal(!upgrade, printed.Contains("Body [Text] \"New levels are out\""));
                Assert.Equal(!upgrade, printed.Contains("PopUpGDPR"));
            });
        }

        [Fact]
        public void AFreshSaveShowsTheConsentPopupAndAgreeingSavesTellsTheServerAndShowsHowToRevoke()
        {
            TestGame.Boot();
            // show lists objects as name, component types in brackets and quoted text, which is
            // what the Contains checks below match.
            string shown = TestGame.Run("frames 5", "show");
            PopUpGDPR popup = TestGame.Find<PopUpGDPR>();
            // The agree button sits under AcceptGroup; it starts non-interactable and only the
            // tick press enables it.
            Button ok = popup.transform.Find("AcceptGroup/I Agree").GetComponent<Button>();

            Assert.Equal("Your privacy", TextOf(popup, "Title"));
            Assert.Contains("\"" + Core.Localisation.TextManager.Get("GDPR.Body2") + "\"", shown);
            Assert.Contains("Link(Clone) [Text, Button] \"Terms of service\"", shown);
            Assert.Contains("No Thanks", shown);
            Assert.Contains("Footer", shown);
            // The link row's button opens the same address as bodyLinks[1] in the settings, seen
            // through its printed OpenURL line.
            Assert.Contains("[OpenURL] https://example.com/terms", Printed(() => popup.transform.Find("Texts/Link(Clone)").GetComponent<Button>().onClick.Invoke()));
            Assert.False(ok.interactable);
            TestGame.Run("press PopUpGDPR.OnTickPressed");
            Assert.True(ok.interactable);

            // Posts made before the answer are skipped, so Single checks that agreeing sends
            // exactly one.
            int posts = Services.GameServer.Posts.Count;
            ok.onClick.Invoke();
            // After agreeing, the popup stays open and swaps its body for the revoke text,
            // dropping the link and the decline option.
            shown = TestGame.Run("back", "frames 2", "show");

            Assert.True(SaveDataManager.GetBool(BucketCore.GDPR_AGREED, "1"));
            Assert.NotNull(SaveDataManager.GetString(BucketCore.GDPR_TIME_AGREED, "1", null));
            Assert.StartsWith("gdpr/agreed agreed=True", Services.GameServer.Posts.Skip(posts).Single());
            Assert.Contains("Body [Text] \"" + Core.Localisation.TextManager.Get("GDPR.RevokeAndroid") + "\"", shown);
            Assert.DoesNotContain("Terms of service", shown);
            Assert.DoesNotContain("No Thanks", shown);
            Assert.NotNull(TestGame.Find<PopUpGDPR>());

            // Only ClosePopup removes it; after a reboot with the saved answer the consent popup
            // is not shown again.
            TestGame.Run("press PopUpGDPR.ClosePopup", "frames 2");
            Assert.Null(TestGame.Find<PopUpGDPR>());
            TestGame.Boot(keepSave: true);
            TestGame.Run("frames 5");
            Assert.Null(TestGame.Find<PopUpGDPR>());
        }

        [Fact]
        public void DeclineIsAnAnswerANewVersionIsAskedAndNoConsentDataAsksNothing()
        {
            string www = Folder();
            // version2 raises the consent version to 2 and turns off allowNoConsent; noConsentData
            // removes the gdpr section from the settings altogether.
            string version2 = Folder(folder => EditSettings(folder, game =>
            {
                game["gdpr"]["version"] = "2";
                game["gdpr"]["allowNoConsent"] = false;
            }));
            string noConsentData = Folder(folder => EditSettings(folder, game => game.Remove("gdpr")));

            WithEnv(WWW_DIR, www, () =>
            {
                TestGame.Boot();
                TestGame.Run("frames 5");
                TestGame.Find<PopUpGDPR>().transform.Find("No Thanks").GetComponent<Button>().onClick.Invoke();
                TestGame.Run("frames 2");
                Assert.Null(TestGame.Find<PopUpGDPR>());
                // Declining stores 0, distinct from the -1 default, so it counts as an answer and
                // the next boot asks nothing.
                Assert.Equal(0, SaveDataManager.GetInt(BucketCore.GDPR_AGREED, "1", -1));
                Assert.StartsWith("gdpr/agreed agreed=False", Services.GameServer.Posts.Last());

                TestGame.Boot(keepSave: true);
                TestGame.Run("frames 5");
                Assert.Null(TestGame.Find<PopUpGDPR>());

                // A new consent version asks again despite the stored decline, and with
                // allowNoConsent false the No Thanks option and the footer are gone.
                WithEnv(SERVER_DATA, version2, () => TestGame.Boot(keepSave: true));
                string shown = TestGame.Run("frames 5", "back", "frames 2", "show");
                Assert.NotNull(TestGame.Find<PopUpGDPR>());
                Assert.DoesNotContain("No Thanks", shown);
                Assert.DoesNotContain("Footer", shown);

                // No keepSave here, so the save is fresh, yet with no gdpr section the popup never
                // shows.
                WithEnv(SERVER_DATA, noConsentData, () => TestGame.Boot());
                TestGame.Run("frames 5");
                Assert.Null(TestGame.Find<PopUpGDPR>());
            });
        }

        [Fact]
        public void TheDebugPanelCalls()
        {
            TestGame.Boot(keepBootOffer: true);
            Assert.NotNull(TestGame.Find<DebuggingGUI>());
            // These presses answer the consent popup and close the subscription screen; by then
            // frames have run and the boot's panel is gone.
            TestGame.Run("frames 10", "press PopUpGDPR.OnAgreePressed false", "press PopUpSubscriptionFullScreen.OnCloseButtonPressed", "frames 10");
            Assert.Null(TestGame.Find<DebuggingGUI>());

            // The panel destroys itself on its first frame: each use is a new one of the same prefab.
            Func<DebuggingGUI> newPanel = () => UnityEngine.Object.Instantiate(Resources.Load<GameObject>(Prefabs.DEBUG_PANEL), GameObject.Find("Canvas").transform, false).GetComponent<DebuggingGUI>();
            DebuggingGUI panel = newPanel();
            panel.ToggleState(true);
            Assert.Equal("A", TextOf(panel, "MainToggle/Text"));
            Assert.Equal("ABGroup: A", TextOf(panel, "abGroupText"));
            Assert.Equal("PlayerID: " + MonoSingleton<PlayerHandler>.Instance.GetPlayerID(), TextOf(panel, "playerIdText"));
            Assert.Equal("Player: Can Die", TextOf(panel, "invincibleText"));
            Assert.Equal("Turn On ImGUI", TextOf(panel, "imDebugText"));

            panel.OnInvinciblePressed();
            Assert.Equal("Player: Can't Die", TextOf(panel, "invincibleText"));
            // Two balls launched a frame apart touch: no loss, the level is won.
            TestGame.Run("press GameplayScreen.OnScreenPressed", "frames 1", "press GameplayScreen.OnScreenPressed", "wait 4");
            Assert.Null(TestGame.Find<LevelFailedPopUp>());
            // 20 XP, the same as for the level won in the restart test, so invincibility let the
            // two-ball launch end in a win.
            Assert.Equal(20, MonoSingleton<Core.XP.XPManager>.Instance.GetXP());

            panel = newPanel();
            // GiveXP adds 100: 20 becomes 120.
            panel.GiveXP();
            Assert.Equal(120, MonoSingleton<Core.XP.XPManager>.Instance.GetXP());

            panel.UnlockAllItems();
            // Every beat item must have at least one; for other categories the check only asks
            // that the quantity is not negative.
            foreach (InventoryItem item in MonoSingleton<InventoryItemManager>.Instance.GetAllInventoryItems())
            {
                Assert.True(MonoSingleton<MutationHistoryManager>.Instance.GetItemQuantity(item.code) >= (item.category == "beat" ? 1 : 0), item.code);
            }

            panel.ToggleImageGUI();
            Assert.True(Core.Debugging.Debugger.IsImGuiDebugTurnedOn());
            Assert.Equal("Turn Off ImGUI", TextOf(panel, "imDebugText"));

            // An empty entry loads no level: there is still exactly one GameplayScreen.
            panel.OnLevelInputFieldChanged("");
            Assert.Single(UnityEngine.Object.FindObjectsOfType<GameplayScreen>());
            // Entries count from 1 and level numbers from 0: 5 loads index 4, marks indices 0 to 3
            // completed, and the screen shows Level 5.
            panel.OnLevelInputFieldChanged("5");
            Assert.Equal(4, TestGame.Find<GameplayScreen>().GetLevelNumber());
            for (int i = 0; i < 4; i++)
            {
                Assert.Equal(BucketProgress.LevelState.COMPLETED, MonoSingleton<LevelManager>.Instance.GetLevelState(i));
            }
            Assert.Contains("LevelNumber [Text] \"Level 5\"", TestGame.Run("frames 2", "show"));
        }

        [Fact]
        public void ABTestOptionRowsReportTheirCodeAndHighlightWhenSelected()
        {
            TestGame.Boot();
            List<ABTestOptionItem> rows = new List<ABTestOptionItem>();
            List<string> selected = new List<string>();
            foreach (string code in new[] { "A", "B" })
            {
                // The rows are built by hand, so the private m_background and m_text fields are
                // set through reflection.
                GameObject go = new GameObject(code, typeof(Image), typeof(ABTestOptionItem));
                Text label = new GameObject("Text", typeof(Text)).GetComponent<Text>();
                label.transform.SetParent(go.transform, false);
                ABTestOptionItem row = go.GetComponent<ABTestOptionItem>();
                typeof(ABTestOptionItem).GetField("m_background", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(row, go.GetComponent<Image>());
                typeof(ABTestOptionItem).GetField("m_text", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(row, label);
                // The callback records the code and deselects every row, the one just selected
                // included.
                row.Initialise(code, c =>
                {
                    selected.Add(c);
                    rows.ForEach(r => r.Deselect());
                });
                rows.Add(row);
            }

            Assert.Equal("B", TextOf(rows[1], "Text"));
            rows[0].OnSelected();
            rows[1].OnSelected();

            // rows[0] is back to white once rows[1] is selected, and rows[1] stays green even
            // though the callback also deselected it.
            Assert.Equal(new[] { "A", "B" }, selected);
            Assert.Equal(Color.white, rows[0].GetComponent<Image>().color);
            Assert.Equal(Color.green, rows[1].GetComponent<Image>().color);
        }
    }
}
