/*
 * Drives the menus through TestGame: the start screen and its popups, level select and its cells,
 * the special-level popup and the customise screen. StartOnStartScreen writes level states into a
 * save and reboots onto the start screen; OpenLevelSelect presses Play and returns the level
 * table, whose cells the other helpers read for labels, animation names, hand visibility and saved
 * states. Tests set Application.internetReachability and Services values such as the paid flag and
 * the next video result before pressing buttons, then check popups, logged events and saved
 * progress.
 */
using System;
using System.IO;
using System.Linq;
using Core.Utils;
using Tacticsoft;
using UI;
using UI.Popups;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Application = UnityEngine.Application;

namespace Game.Tests
{
    public class MenuTests
    {
        /// <summary>
        /// Short names for the level states the assertions compare against.
        /// </summary>
        private const BucketProgress.LevelState LOCKED = BucketProgress.LevelState.LOCKED;
        private const BucketProgress.LevelState UNLOCKED = BucketProgress.LevelState.UNLOCKED;
        private const BucketProgress.LevelState AVAILABLE_LOCKED = BucketProgress.LevelState.AVAILABLE_LOCKED;

        /// <summary>
        /// A later launch on the start screen (consent answered), with the first levels completed, the
        /// next one unlocked and the given states saved.
        /// </summary>
        private static void StartOnStartScreen(int completedLevels, params (int level, BucketProgress.LevelState state)[] states)
        {
            // Boots once to get a save, edits it, then reboots with keepSave so the edits are
            // loaded.
            TestGame.BootToFirstLevel();
            SaveDataManager.SetBool(BucketProgress.TUTORIAL_COMPLETED, true);
            // completedLevels 1 saves level 0 as COMPLETED and level 1 as UNLOCKED.
            for (int i = 0; i <= completedLevels; i++)
            {
                BucketProgress.LevelState state = i < completedLevels ? BucketProgress.LevelState.COMPLETED : UNLOCKED;
                SaveDataManager.SetInt(BucketProgress.LEVEL_STATE, i.ToString(), (int)state);
            }
            // Written after the loop, so these states override it; with completedLevels 9, (9,
            // AVAILABLE_LOCKED) replaces level 9's UNLOCKED.
            foreach ((int level, BucketProgress.LevelState state) in states)
            {
                SaveDataManager.SetInt(BucketProgress.LEVEL_STATE, level.ToString(), (int)state);
            }
            TestGame.Boot(keepSave: true);
            // After 60 frames the start screen must be up.
            TestGame.Run("frames 60");
            Assert.NotNull(TestGame.Find<StartScreen>());
        }

        private static TableView OpenLevelSelect()
        {
            TestGame.Run("press StartScreen.OnPlayPressed", "frames 5");
            return TestGame.Find<LevelSelectScreenLooper>().GetComponentInChildren<TableView>();
        }

        private static LevelSelectCellBase[] LevelCells(TableView table, int row)
        {
            // Rows are table rows, not levels; a world's title row has no level cells.
            return table.GetCellAtIndex(row).GetComponentsInChildren<LevelSelectCellBase>();
        }

        private static string Anim(Component cell)
        {
            return cell.GetComponent<UIAnimator>().GetCurrentAnim();
        }

        private static bool HandShown(TableView table, int row, int hand)
        {
            // hand picks one LevelHand in the row; it counts as shown when its first child is
            // active.
            return table.GetCellAtIndex(row).GetComponentsInChildren<LevelHand>()[hand].transform.GetChild(0).gameObject.activeSelf;
        }

        private static BucketProgress.LevelState State(int level)
        {
            return MonoSingleton<LevelManager>.Instance.GetLevelState(level);
        }

        [Fact]
        public void StartScreenOpensLevelSelectAndCustomiseAndItsPopupsCloseOnBack()
        {
            StartOnStartScreen(1);

            // The cross-promotion service has nothing to show anywhere.
            Assert.Equal(0, GameObject.Find("CrossPromoAmbient").transform.childCount);
            Assert.Equal(0, GameObject.Find("CrossPromoFeature").transform.childCount);
            Assert.Null(TestGame.Find<CrossPromotionInterstitialPopup>());

            // Both buttons open the same SettingsPopUp, and back closes it to the start screen.
            foreach (string button in new[] { "OnSettingsPressed", "OnRateUsPressed" })
            {
                TestGame.Run("press StartScreen." + button, "frames 5");
                Assert.NotNull(TestGame.Find<SettingsPopUp>());
                TestGame.Run("back", "frames 5");
                Assert.Null(TestGame.Find<SettingsPopUp>());
                Assert.NotNull(TestGame.Find<StartScreen>());
            }

            TestGame.Run("press StartScreen.OnCustomisePressed", "frames 5");
            Assert.NotNull(TestGame.Find<MonoCategoryCustomiseScreen>());
            // Opening Customise logs exactly one cosmetics_pressed event.
            Assert.Single(TestGame.Events("cosmetics_pressed"));
            TestGame.Run("back", "frames 5");
            Assert.Null(TestGame.Find<MonoCategoryCustomiseScreen>());
            Assert.NotNull(TestGame.Find<StartScreen>());

            OpenLevelSelect();
            Assert.NotNull(TestGame.Find<LevelSelectScreenLooper>());
            // Level select replaces the start screen rather than stacking over it.
            Assert.Null(TestGame.Find<StartScreen>());
        }

        [Theory]
        [InlineData("OnRemoveAdsPressed", "Remove Ads", "no_ads_pressed")]
        [InlineData("OnAllLevelsPressed", "All Levels", "all_levels_pressed")]
        public void StartScreenPurchasesNeedTheNetworkAndKeepTheirButtonUntilPaid(string method, string buttonName, string eventName)
        {
            StartOnStartScreen(1);
            GameObject button = GameObject.Find(buttonName);

            // Offline, the purchase only shows the no-connection popup.
            Application.internetReachability = NetworkReachability.NotReachable;
            TestGame.Run("press StartScreen." + method, "frames 5");
            Assert.NotNull(TestGame.Find<PopupNoConnection>());
            TestGame.Run("press PopupNoConnection.OnOKPressed", "frames 5");
            Assert.Null(TestGame.Find<PopupNoConnection>());

            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            // Events already logged are counted first, so only the new press is measured.
            int sent = TestGame.Events(eventName).Count;
            string log = TestGame.Run("press StartScreen." + method, "frames 5");
            Assert.Equal(sent + 1, TestGame.Events(eventName).Count);
            // Online the purchase is attempted and logged as unpaid, and the button stays.
            Assert.Contains(": unpaid", log);
            Assert.Null(TestGame.Find<PopupNoConnection>());
            Assert.True(button.activeInHierarchy);

            // Once paid, pressing the button hides it.
            Services.AppStore.SetPaidForTest(true);
            TestGame.Run("press StartScreen." + method, "frames 5");
            Assert.False(button.activeInHierarchy);
        }

        [Fact]
        public void LevelSelectShowsEachWorldAsATitleThreeRowsOfThreeLevelsAndItsSpecialLevel()
        {
            StartOnStartScreen(0);
            TableView table = OpenLevelSelect();
            LevelSelectScreenLooper screen = TestGame.Find<LevelSelectScreenLooper>();

            // The server's 20 levels fill two worlds of five rows.
            Assert.Equal(10, screen.GetNumberOfCellsForTableView(table));
            for (int world = 0; world < 2; world++)
            {
                int first = world * 5;
                // Scrolls the world's title row into view and runs a frame so its cells exist.
                table.scroll = table.GetScrollForIndex(first, true);
                TestGame.Run("frames 1");
                Assert.Equal("World " + (world + 1), table.GetCellAtIndex(first).GetComponentInChildren<Text>().text);
                Assert.Empty(LevelCells(table, first));
                for (int row = 1; row <= 3; row++)
                {
                    string[] numbers = LevelCells(table, first + row).Select(c => c.GetComponentInChildren<Text>().text).ToArray();
                    // Label of a row's first level: world 1, row 2 gives 1 × 10 + 1 × 3 + 1 = 14.
                    int firstLevel = world * 10 + (row - 1) * 3 + 1;
                    Assert.Equal(new[] { firstLevel.ToString(), (firstLevel + 1).ToString(), (firstLevel + 2).ToString() }, numbers);
                }
                LevelSelectCellBase special = Assert.Single(LevelCells(table, first + 4));
                Assert.IsType<SpecialLevelCell>(special);
                // The special cell is labelled with its world number.
                Assert.Equal((world + 1).ToString(), special.GetComponentInChildren<Text>().text);

                float[] sizes = Enumerable.Range(first, 5).Select(row => screen.GetSizeForIndexInTableView(table, row)).ToArray();
                // Row heights in order: title, three level rows, special row.
                Assert.Equal(new[] { 65f, 450f, 450f, 450f, 570f }, sizes);
            }
        }

        [Fact]
        public void LevelCellsShowTheirSavedStateAndTrackImageAndAllLevelsUnlocksTheRest()
        {
            // An empty folder set as LOOPER_WWW_DIR leaves no track images to load; the variable
            // is cleared in finally so the next boot finds them.
            string noImages = Path.Combine(Path.GetTempPath(), "looper-no-images-" + Environment.ProcessId);
            Directory.CreateDirectory(noImages);
            Environment.SetEnvironmentVariable("LOOPER_WWW_DIR", noImages);
            try
            {
                StartOnStartScreen(1, (9, AVAILABLE_LOCKED));
                TableView table = OpenLevelSelect();
                // With no image the cell's RawImage has no texture.
                Assert.Null(LevelCells(table, 1)[0].GetComponentInChildren<RawImage>().texture);
            }
            finally
            {
                Environment.SetEnvironmentVariable("LOOPER_WWW_DIR", null);
            }

            StartOnStartScreen(1, (9, AVAILABLE_LOCKED));
            TableView shown = OpenLevelSelect();
            // Level 0 is complete, 1 unlocked, the rest locked, and the special level shows its
            // available-but-locked animation.
            Assert.Equal(new[] { "Complete", "Unlocked", "Locked" }, LevelCells(shown, 1).Select(Anim).ToArray());
            Assert.Equal(new[] { "Locked", "Locked", "Locked" }, LevelCells(shown, 2).Select(Anim).ToArray());
            Assert.Equal("SpecialLevlPreviewLockedAvailable", Anim(LevelCells(shown, 4)[0]));
            Assert.All(LevelCells(shown, 1), c => Assert.NotNull(c.GetComponentInChildren<RawImage>().texture));

            // Owning all levels shows every level not completed as unlocked.
            Services.AppStore.SetPaidForTest(true);
            TestGame.Run("back", "frames 5", "press StartScreen.OnAllLevelsPressed", "frames 5");
            TableView bought = OpenLevelSelect();
            // Every level not completed now shows as unlocked, yet level 2's saved state stays
            // LOCKED.
            Assert.Equal(new[] { "Complete", "Unlocked", "Unlocked" }, LevelCells(bought, 1).Select(Anim).ToArray());
            Assert.Equal("UnlockedImagePreview", Anim(LevelCells(bought, 4)[0]));
            Assert.Equal(LOCKED, State(2));
        }

        [Fact]
        public void PressingAnUnlockedOrCompletedCellPlaysItAndBackReturnsToTheStartScreen()
        {
            StartOnStartScreen(1);
            OpenLevelSelect();

            // Cell 3 is level index 2, which is locked, so pressing it does not start a game.
            TestGame.Run("press LevelSelectNormalCell@3.OnPressed", "frames 5");
            Assert.Null(TestGame.Find<GameplayScreen>());

            TestGame.Run("press LevelSelectNormalCell@2.OnPressed", "frames 5");
            Assert.Equal(1, TestGame.Find<GameplayScreen>().GetLevelNumber());
            // Home from gameplay returns to level select.
            TestGame.Run("press GameplayScreen.Pause_OnHomePressed", "frames 10");
            Assert.Null(TestGame.Find<GameplayScreen>());

            TestGame.Run("press LevelSelectNormalCell@1.OnPressed", "frames 5");
            Assert.Equal(0, TestGame.Find<GameplayScreen>().GetLevelNumber());
            TestGame.Run("press GameplayScreen.Pause_OnHomePressed", "frames 10");
            Assert.NotNull(TestGame.Find<LevelSelectScreenLooper>());

            // Back from level select returns to the start screen.
            TestGame.Run("back", "frames 5");
            Assert.Null(TestGame.Find<LevelSelectScreenLooper>());
            Assert.NotNull(TestGame.Find<StartScreen>());
        }

        [Theory]
        [InlineData(9, 0)]
        [InlineData(10, 5)]
        public void LevelSelectScrollsToTheWorldOfTheFurthestLevelReached(int completedLevels, int firstRowShown)
        {
            // 9 completed levels leave index 9 in world 1, shown from row 0; 10 leave index 10 in
            // world 2, from row 5.
            StartOnStartScreen(completedLevels);
            TableView table = OpenLevelSelect();

            Assert.Equal(table.GetScrollForIndex(firstRowShown, true), table.scroll);
            Assert.NotNull(table.GetCellAtIndex(firstRowShown));
        }

        [Fact]
        public void WinningTheLevelBeforeASpecialOneScrollsToItAndShowsItsHandOnce()
        {
            StartOnStartScreen(8);
            OpenLevelSelect();
            // Cell 9 is level index 8, the level before the first special one; the taps below win
            // it.
            TestGame.Run("press LevelSelectNormalCell@9.OnPressed", "frames 10");
            TestGame.Run("press GameplayScreen.OnScreenPressed", "frames 1", "press GameplayScreen.OnScreenPressed", "wait 2",
                "press GameplayScreen.OnScreenPressed", "wait 6");
            Assert.Equal(AVAILABLE_LOCKED, State(9));

            TestGame.Run("press GameplayScreen.Win_OnHomePressed false", "wait 2");
            TableView table = TestGame.Find<LevelSelectScreenLooper>().GetComponentInChildren<TableView>();
            // Going home scrolls to 50 units before the special row and shows its hand.
            Assert.Equal(table.GetScrollForIndex(4, true) - 50f, table.scroll);
            Assert.True(HandShown(table, 4, 0));

            // A click hides the hand and saves it as seen under key "4".
            TestGame.Run("click");
            Assert.False(HandShown(table, 4, 0));
            Assert.True(SaveDataManager.GetBool(BucketGameplay.SPECIAL_LEVEL_HAND_LEVEL_SEEN, "4"));

            // A later unlock of level 9 does not bring the hand back.
            TestGame.Run("press LevelSelectScreenLooper.SpecialLevelUnlock 9", "wait 2");
            Assert.False(HandShown(table, 4, 0));
        }

        [Theory]
        [InlineData(true, Services.AdNetwork.VideoResult.Finished, true, true)]
        [InlineData(true, Services.AdNetwork.VideoResult.Skipped, true, false)]
        [InlineData(false, Services.AdNetwork.VideoResult.Failed, true, true)]
        [InlineData(true, Services.AdNetwork.VideoResult.Finished, false, false)]
        public void SpecialLevelPopUpUnlocksThroughAVideoOrAtOnceWhenNoneCanShow(bool videoAvailable, Services.AdNetwork.VideoResult result, bool online, bool unlocked)
        {
            // Level 9 is saved as available but locked; its popup shows 1 and $4.99.
            StartOnStartScreen(9, (9, AVAILABLE_LOCKED));
            OpenLevelSelect();
            TestGame.Run("press SpecialLevelCell.OnPressed", "frames 5");
            SpecialLevelPopUp popup = TestGame.Find<SpecialLevelPopUp>();
            string[] texts = popup.GetComponentsInChildren<Text>().Select(t => t.text).ToArray();
            Assert.Contains("1", texts);
            Assert.Contains("$4.99", texts);
            Assert.Single(TestGame.Events("special_level_popup_shown"));

            Services.AdNetwork.RewardedVideoAvailable = videoAvailable;
            Services.AdNetwork.NextVideoResult = result;
            Application.internetReachability = online ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
            // The level unlocks after a finished video, or online when no video is available; a
            // skipped video or being offline leaves it locked.
            TestGame.Run("press SpecialLevelPopUp.OnUnlockLevelPressed", "frames 5");

            // The popup closes in every case.
            Assert.Null(TestGame.Find<SpecialLevelPopUp>());
            Assert.Equal(unlocked ? UNLOCKED : AVAILABLE_LOCKED, State(9));
            // A missing gameplay screen reads as -1, so an unlocked level must start as index 9.
            Assert.Equal(unlocked ? 9 : -1, TestGame.Find<GameplayScreen>()?.GetLevelNumber() ?? -1);
            // The no-connection popup shows exactly when offline.
            Assert.Equal(!online, TestGame.Find<PopupNoConnection>() != null);
        }

        [Fact]
        public void SpecialLevelPopUpUnlockAllStaysUnpaidAndCloseScrollsToTheNextWorldOnce()
        {
            StartOnStartScreen(9, (9, AVAILABLE_LOCKED));
            TableView table = OpenLevelSelect();

            // Unlock All is attempted, logged as unpaid, closes the popup and leaves level 9
            // locked.
            string log = TestGame.Run("press SpecialLevelCell.OnPressed", "frames 5", "press SpecialLevelPopUp.OnUnlockAllLevelsPressed", "frames 5");
            Assert.Contains("purchase store.unlockalllevels: unpaid", log);
            Assert.Null(TestGame.Find<SpecialLevelPopUp>());
            Assert.Equal(AVAILABLE_LOCKED, State(9));

            // The first close scrolls to 50 units before row 5, shows hand 1 in row 6 and saves
            // that the popup was seen.
            TestGame.Run("press SpecialLevelCell.OnPressed", "frames 5", "press SpecialLevelPopUp.OnClosedPressed", "wait 2");
            Assert.Null(TestGame.Find<SpecialLevelPopUp>());
            Assert.Equal(table.GetScrollForIndex(5, true) - 50f, table.scroll);
            Assert.True(HandShown(table, 6, 1));
            Assert.True(SaveDataManager.GetBool(BucketProgress.HAS_SEEN_SPECIAL_LEVEL_NEXT_POP_UP));

            // With the flag saved, a second close leaves the reset scroll at 0.
            table.scroll = 0f;
            TestGame.Run("press SpecialLevelCell.OnPressed", "frames 5", "press SpecialLevelPopUp.OnClosedPressed", "wait 2");
            Assert.Equal(0f, table.scroll);
        }

        [Fact]
        public void CustomiseScreenListsTheBeatsAndEquippingOneChangesTheNextLevelsBalls()
        {
            StartOnStartScreen(1);
            // 40 XP unlocks the second beat.
            MonoSingleton<Core.XP.XPManager>.Instance.GiveXP(40);

            // Opening and leaving without changes logs no costmetics_changed event.
            TestGame.Run("press StartScreen.OnCustomisePressed", "frames 5", "back", "frames 5");
            Assert.Empty(TestGame.Events("costmetics_changed"));

            TestGame.Run("press StartScreen.OnCustomisePressed", "frames 5");
            Assert.Equal(new[] { "equipped", "unlocked", "locked", "locked", "locked" }, BeatCells());

            // Pressing the Equip button moves the equipped mark to the second beat.
            TestGame.Run("press InventoryItemCellLooper@Equip.OnEquipPressed", "frames 5");
            Assert.Equal(new[] { "unlocked", "equipped", "locked", "locked", "locked" }, BeatCells());
            Assert.Equal("beat_neon", MonoSingleton<InventoryItemThemeManager>.Instance.GetCurrentlyEquippeditemFromCatagory("beat").clientID);

            TestGame.Run("back", "frames 5");
            // Leaving after a change logs costmetics_changed exactly once.
            Assert.Single(TestGame.Events("costmetics_changed"));
            Assert.NotNull(TestGame.Find<StartScreen>());

            OpenLevelSelect();
            // The next level's balls use the equipped beat.
            TestGame.Run("press LevelSelectNormalCell@1.OnPressed", "frames 5", "press GameplayScreen.OnScreenPressed", "frames 2");
            Assert.StartsWith("Ball_beat_neon", TestGame.Find<Ball>().name);
        }

        /// <summary>
        /// Reads the first two rows of the customise table: a cell is locked when LockedImage is
        /// active, unlocked when Equip is active, otherwise equipped.
        /// </summary>
        private static string[] BeatCells()
        {
            TableView table = TestGame.Find<MonoCategoryCustomiseScreen>().GetComponentInChildren<TableView>();
            return Enumerable.Range(0, 2).SelectMany(row => table.GetCellAtIndex(row).GetComponentsInChildren<InventoryItemCellLooper>())
                .Select(cell => cell.transform.Find("LockedImage").gameObject.activeSelf ? "locked"
                    : cell.transform.Find("Equip").gameObject.activeSelf ? "unlocked" : "equipped")
                .ToArray();
        }

        [Theory]
        [InlineData(9, false)]
        [InlineData(10, true)]
        public void LevelSelectCustomiseButtonShowsOnceLevelTenIsCompleted(int completedLevels, bool shown)
        {
            // The customise button's first child is active only after 10 completed levels.
            StartOnStartScreen(completedLevels);
            OpenLevelSelect();

            Assert.Equal(shown, TestGame.Find<LooperCustomiseButton>().transform.GetChild(0).gameObject.activeSelf);
        }
    }
}
