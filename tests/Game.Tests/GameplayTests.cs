/*
 * Plays the game end to end through TestGame: each test boots a save, feeds Run a script of
 * presses, frame counts and waits, then checks scene objects, saved values, logged events and what
 * Services recorded. BootToLevel edits the save and walks from the start screen into a chosen
 * level, so most tests begin with a level already on screen. Small helpers read balls, audio
 * layers, active children and saved progress, difficulty and events. Each assertion depends on how
 * much time the preceding Run commands have let pass, so reordering or shortening a wait changes
 * what is on screen when it is checked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BansheeGz.BGSpline.Components;
using BansheeGz.BGSpline.Curve;
using Core.Localisation;
using Core.Utils;
using Core.XP;
using Kanga;
using Kanga.Market;
using UI;
using UI.Popups;
using UnityEngine;
using Xunit;
using static Core.Utils.SaveDataManager;
using static Game.Tests.TestGame;
using static UnityEngine.Object;
using State = BucketProgress.LevelState;

namespace Game.Tests
{
    public class GameplayTests
    {
        /// <summary>
        /// Joined with a GameplayScreen method name, this makes a press command; TAP is the press
        /// used to launch the next ball.
        /// </summary>
        private const string PRESS = "press GameplayScreen.";
        private const string TAP = PRESS + "OnScreenPressed";

        // Boots on a save with the levels before `index` complete and plays it from level select.
        private static void BootToLevel(int index, float difficulty = 1f)
        {
            // The first boot gives a save to edit; the values written below only take effect
            // through the Boot(keepSave: true) that follows them.
            BootToFirstLevel();
            SetBool(BucketProgress.TUTORIAL_COMPLETED, true);
            SetFloat(BucketGameplay.DYNAMIC_DIFFICULTY_SPEED, difficulty);
            // The loop includes index itself: levels before it are COMPLETED and index is
            // UNLOCKED, so index 2 saves 0 and 1 as COMPLETED and 2 as UNLOCKED.
            for (int i = 0; i <= index; i++)
            {
                SetInt(BucketProgress.LEVEL_STATE, i.ToString(), (int)(i < index ? State.COMPLETED : State.UNLOCKED));
            }
            Boot(keepSave: true);
            // A special level is pressed through its single cell name, while normal cells are
            // addressed by 1-based number, so index 6 presses LevelSelectNormalCell@7.
            string cell = MonoSingleton<LevelManager>.Instance.IsLevelSpecial(index) ? "SpecialLevelCell" : "LevelSelectNormalCell@" + (index + 1);
            Run("frames 120", "press StartScreen.OnPlayPressed", "frames 10", "press " + cell + ".OnPressed", "frames 10");
        }

        private static GameplayScreen Gameplay() => Find<GameplayScreen>();

        /// <summary>
        /// A level with no saved state reads as 0 before the cast.
        /// </summary>
        private static State LevelState(int index) => (State)GetInt(BucketProgress.LEVEL_STATE, index.ToString(), 0);

        private static float Difficulty() => GetFloat(BucketGameplay.DYNAMIC_DIFFICULTY_SPEED, 0);

        /// <summary>
        /// Single throws unless exactly one looper_game_over_stats event was logged and it has
        /// exactly one next_option parameter.
        /// </summary>
        private static object NextOption() => Events("looper_game_over_stats").Single().parameters.Single(p => p.Key == "next_option").Value;

        /// <summary>
        /// Positions within 0.01 units count as the same.
        /// </summary>
        private static bool Near(Vector3 a, Vector3 b) => Vector3.Distance(a, b) < 0.01f;

        /// <summary>
        /// A point is on the track when the nearest curve point lies within that 0.01 tolerance.
        /// </summary>
        private static bool OnTrack(BGCcMath math, Vector3 p) => Near(p, math.CalcPositionByClosestPoint(p, out _));

        private static string LastClip() => MonoSingleton<Core.Audio.AudioManager>.Instance.GetLastClip();

        private static Ball[] Balls() => FindObjectsOfType<Ball>();

        private static AudioSource[] Layers() => Find<Level>().GetComponents<AudioSource>();

        /// <summary>
        /// Matches by object name and counts only objects active in the hierarchy, so an inactive
        /// child of that name reads as false.
        /// </summary>
        private static bool Active(string name) => Gameplay().GetComponentsInChildren<Transform>().Any(t => t.name == name && t.gameObject.activeInHierarchy);

        // How far a ball launched now runs along its closed track in 15 frames (0.5 s).
        private static float TravelOfANewBall(out float length)
        {
            // The tap spawns the ball whose run is measured; it is taken as the last one
            // FindObjectsOfType returns.
            Run(TAP);
            BGCcMath math = Find<Track>().GetComponent<BGCcMath>();
            length = math.GetDistance();
            Ball ball = Balls().Last();
            // The out value is the distance along the curve of the point closest to the ball.
            math.CalcPositionByClosestPoint(ball.transform.position, out float before);
            Run("frames 15");
            math.CalcPositionByClosestPoint(ball.transform.position, out float after);
            // A fall in curve distance counts as travel; adding length before the modulo handles
            // passing the curve's start, e.g. length 10, before 0.5, after 9.7 gives (0.5 - 9.7 +
            // 10) % 10 = 0.8.
            return (before - after + length) % length;
        }

        [Fact]
        public void LevelsComeInServerOrderAndALevelIsBuiltFittedWithSpawnPointsArrowsAndEnemies()
        {
            // Index 6 is the seventh level, which the server lists as level_07.
            BootToLevel(6);
            LevelManager levels = MonoSingleton<LevelManager>.Instance;
            Assert.Equal("level_07", levels.GetLevel(6).objectID);
            // Of the first 21 indexes only 9 and 19 are special.
            Assert.Equal(new[] { 9, 19 }, Enumerable.Range(0, 21).Where(levels.IsLevelSpecial));
            Assert.Equal(6, levels.GetCurrentLevel());

            // One closed track of n path elements gives n + 1 points, all of it on screen.
            Track track = Assert.Single(FindObjectsOfType<Track>());
            BGCcMath math = track.GetComponent<BGCcMath>();
            Assert.True(track.GetComponent<BGCurve>().Closed);
            // Closing the curve adds one point to the count of path elements in the level's track
            // data.
            Assert.Equal(levels.GetLevelBezierInfo("track_07").bezierCurves[0].pathElements.Length + 1, track.GetComponent<BGCurve>().PointsCount);
            // Samples the whole curve every 0.1 units and requires each point inside ±2.8125 in x
            // and ±5 in y.
            for (float d = 0; d < math.GetDistance(); d += 0.1f)
            {
                Vector3 p = math.CalcPositionByDistance(d);
                Assert.True(Mathf.Abs(p.x) < 2.8125f && Mathf.Abs(p.y) < 5f);
            }
            Assert.Single(FindObjectsOfType<RenderedTrackImage>());
            // The loading spinner's first child must be off once the level is shown.
            Assert.False(Gameplay().GetComponentInChildren<LoadingSpinnerWidget>().transform.GetChild(0).gameObject.activeSelf);

            // The spawn point no beat uses is hidden with its arrow; the enemy ball set there runs on the track.
            SpawnPoint[] points = FindObjectsOfType<SpawnPoint>();
            // The checks below rely on FindObjectsOfType returning the used point first.
            Assert.Equal(2, points.Length);
            Assert.True(points[0].transform.Find("Arrow").gameObject.activeSelf);
            Assert.All(points[0].GetComponentsInChildren<SpriteRenderer>(), r => Assert.True(r.enabled));
            Assert.All(points[1].GetComponentsInChildren<SpriteRenderer>(), r => Assert.False(r.enabled));
            Assert.All(points, p => Assert.True(OnTrack(math, p.transform.position)));
            // Before any tap the only ball in the scene is the enemy.
            Ball enemy = Assert.Single(Balls());
            Assert.StartsWith("EnemyBall", enemy.name);
            Assert.True(OnTrack(math, enemy.transform.position));
        }

        [Fact]
        public void EachTapLaunchesTheNextBeatInItsColourFillsAWidgetAndRaisesItsLayer()
        {
            // Level index 1 shows three widgets; the loop plays two beats so widgets[beat + 1]
            // always exists.
            BootToLevel(1);
            BallWidget[] widgets = Gameplay().GetComponentsInChildren<BallWidget>();
            Assert.Equal(3, widgets.Length);
            for (int beat = 0; beat < 2; beat++)
            {
                Run(TAP);
                Ball ball = Balls().Last();
                // Scale is read before the next frame and compared again after 1.5 s to show the
                // ball keeps its fitted size while moving.
                Vector3 fitted = ball.transform.localScale;
                Run("frames 1");
                Assert.Equal(beat + 1, Balls().Length);
                Assert.StartsWith("Ball_beat_classic", ball.name);
                Assert.Equal(MonoSingleton<BeatColourManager>.Instance.GetColourData(beat).m_bodyColour, ball.GetComponentInChildren<SpriteRenderer>().color);
                Assert.True(widgets[beat].transform.Find("Fill").gameObject.activeSelf);
                Assert.False(widgets[beat + 1].transform.Find("Fill").gameObject.activeSelf);
                // Only the layer at the beat's index plays at full volume, and no other layer is
                // audible.
                Assert.Equal(beat, Array.FindIndex(Layers(), l => l.volume == 1f));
                Assert.Single(Layers(), l => l.volume > 0f);

                Vector3 position = ball.transform.position;
                Run("wait 1.5");
                Assert.False(Near(position, ball.transform.position));
                Assert.True(Near(fitted, ball.transform.localScale));
            }
        }

        [Fact]
        public void PlayingLevelOneBySafeTapsWinsSavesProgressAndAdvancesToLevelTwo()
        {
            BootToFirstLevel();
            // Two clicks, a 2.5 s wait and a third click play the tutorial's three beats; the
            // countdown then starts at 3.
            Run("press FTUE.OnClick", "press FTUE.OnClick", "wait 2.5", "press FTUE.OnClick", "frames 2");
            Assert.Contains("CountDown [Text] \"3\"", Run("show"));
            // The win lands between 2.9 s and 3.2 s after the countdown appears, so these two
            // waits bracket it.
            Run("wait 2.9");
            Assert.False(Active("LevelComplete"));

            Run("wait 0.3");
            Assert.True(Active("LevelComplete"));
            Assert.False(Active("CountDown"));
            Assert.Equal(State.COMPLETED, LevelState(0));
            Assert.Equal(State.UNLOCKED, LevelState(1));
            Assert.True(GetBool(BucketProgress.TUTORIAL_COMPLETED));
            // The first win counts once in both gameplay and progress counters.
            Assert.Equal(1, GetInt(BucketGameplay.CHALLENGES_BEATEN, 0));
            Assert.Equal(1, GetInt(BucketProgress.CHALLENGES_COMPLETED, 0));
            Assert.Equal(AudioClips.INGAME_LEVEL_COMPLETE, LastClip());

            // Once the XP bar is done, the bar fills over nextLevelAutoPressTime (5 s) and presses Next Level.
            Run("wait 5");
            // At 5 s the auto-advance has not yet fired; by 6.5 s it has moved on to level index
            // 1.
            Assert.Equal(0, Gameplay().GetLevelNumber());
            Run("wait 1.5");
            Assert.Equal(1, Gameplay().GetLevelNumber());
            Assert.Equal("auto_next_level", NextOption());
            // A win raises the saved speed to 1.1; the loss below leaves 0.9.
            Assert.Equal(1.1f, Difficulty(), 3);
            Assert.Null(Find<FTUE>());
            Assert.Contains("Level 2", Run("show"));
        }

        [Fact]
        public void TappingAtOnceLosesOnceCancelsTheCountdownAndRetryGivesAFreshLevelOne()
        {
            BootToFirstLevel();
            // Cleared so the assertion below sees only this loss's vibration.
            Services.Haptics.Triggered.Clear();
            // Both balls start on the same spot: each one's trigger reports the touch; the level ends once.
            Run("press FTUE.OnClick", "press FTUE.OnClick", "press FTUE.OnClick", "frames 2");
            // Counts are keyed by level, and a single loss counts once even with two triggers
            // reporting it.
            Assert.Equal(1, GetInt(BucketGameplay.TIMES_LEVEL_FAILED, "0"));
            Assert.Equal(1, GetInt(BucketProgress.LEVEL_LOST_COUNT, "0"));
            Assert.Equal(AudioClips.INGAME_LEVEL_FAILED, LastClip());
            Assert.Equal(new[] { Services.Haptics.Type.MediumImpact }, Services.Haptics.Triggered);
            Assert.All(Layers(), l => Assert.Equal(0f, l.volume));
            Assert.False(Active("CountDown"));

            // The balls stop, the popup comes after gameOverDelay (1 s), the countdown never completes.
            Vector3[] stopped = Balls().Select(b => b.transform.position).ToArray();
            // At 0.8 s there is no popup; by 1.2 s there is one, which brackets the 1 s delay.
            Run("wait 0.8");
            Assert.Null(Find<LevelFailedPopUp>());
            Run("wait 0.4");
            Assert.Single(FindObjectsOfType<LevelFailedPopUp>());
            Run("wait 4");
            // After 4 more seconds every ball is exactly where it stopped.
            Assert.Equal(stopped, Balls().Select(b => b.transform.position).ToArray());
            Assert.False(Active("LevelComplete"));
            // The loss leaves level 0 in the fresh save's LOCKED state rather than completing it.
            Assert.Equal(State.LOCKED, LevelState(0));

            Run("press LevelFailedPopUp.OnRetryPressed", "frames 5");
            Assert.Null(Find<LevelFailedPopUp>());
            Assert.Equal(0, Gameplay().GetLevelNumber());
            Assert.Empty(Balls());
            Assert.True(Find<FTUE>().transform.Find("Tutorial1").gameObject.activeSelf);
            Assert.All(Gameplay().GetComponentsInChildren<BallWidget>(), w => Assert.False(w.transform.Find("Fill").gameObject.activeSelf));
            // The loss lowers the speed to 0.9.
            Assert.Equal(0.9f, Difficulty(), 3);
        }

        [Fact]
        public void AnOpenTrackIsRunBackAndForthAndAClosedOneWraps()
        {
            // Level 5 has a closed track and an open one.
            BootToLevel(4);
            BGCcMath[] tracks = FindObjectsOfType<Track>().Select(t => t.GetComponent<BGCcMath>()).ToArray();
            BGCcMath closed = tracks.Single(m => m.GetComponent<BGCurve>().Closed);
            BGCcMath open = tracks.Single(m => !m.GetComponent<BGCurve>().Closed);
            // A bare Ball outside any level is moved by hand through ProcessMovement, so each step
            // can be checked exactly.
            Ball ball = new GameObject("Ball").AddComponent<Ball>();
            BGCcMath math = open;
            // Moves by delta and checks the ball sits at the given curve distance; it reads math
            // when called, so reassigning math switches every later check to the closed track.
            Action<float, float> moveTo = (delta, distance) =>
            {
                ball.ProcessMovement(delta);
                Assert.True(Near(math.CalcPositionByDistance(distance), ball.transform.position));
            };

            float length = open.GetDistance();
            // Starting at 0, a move of length + 1 reaches the end and comes back 1 to length - 1;
            // the next length takes it from length - 1.5 down to 0 and back up 1.5.
            ball.Initialise(open, 0f, length, false, true);
            moveTo(length + 1f, length - 1f);
            moveTo(0.5f, length - 1.5f);
            moveTo(length, 1.5f);
            moveTo(0.5f, 2f);
            // After the reset a 0.5 move lands at 0.5, so the ball is back at 0 heading forward.
            ball.ResetBallPosition();
            moveTo(0.5f, 0.5f);
            // With the last argument false, a 1.5 move from 1 runs down to 0 and turns back 0.5.
            ball.Initialise(open, 1f, length, false, false);
            moveTo(1.5f, 0.5f);

            math = closed;
            length = closed.GetDistance();
            // On the closed curve, length + 0.5 from 1 wraps to 1.5, and a move of -2 runs
            // backward past 0 to length - 0.5.
            ball.Initialise(closed, 1f, length, true, true);
            moveTo(length + 0.5f, 1.5f);
            moveTo(-2f, length - 0.5f);
        }

        [Fact]
        public void PauseStopsTimeWithContinueRestartAndHomeThroughTheInterstitialRulesAndSavedToggles()
        {
            BootToLevel(2);
            // Cleared so only interstitials from this test are counted.
            Services.AdNetwork.InterstitialsShown.Clear();
            // The pause command puts the app in the background during play, which opens the pause
            // menu and stops time.
            Run(TAP, "frames 1", "pause", "frames 1");
            Ball ball = Balls().Single();
            Vector3 position = ball.transform.position;
            Assert.True(Active("PauseMenu"));
            Assert.Equal(0f, Time.timeScale);
            // Resuming the app keeps the menu up, so ten frames leave the ball unmoved.
            Run("resume", "frames 10");
            Assert.Equal(position, ball.transform.position);

            // The first pair turns audio and haptics off and saves both; muting sets every layer
            // to 0.
            Run(PRESS + "ToggleAudio", PRESS + "OnHapticPressed");
            Assert.False(GetBool(BucketCore.AUDIO_ENABLED, true));
            Assert.False(GetBool(BucketCore.HAPTIC_ENABLED, true));
            Assert.All(Layers(), l => Assert.Equal(0f, l.volume));
            Services.Haptics.Triggered.Clear();
            // The second pair turns both back on; turning haptics on gives one Selection
            // vibration.
            Run(PRESS + "ToggleAudio", PRESS + "OnHapticPressed");
            Assert.True(GetBool(BucketCore.AUDIO_ENABLED, false));
            Assert.True(GetBool(BucketCore.HAPTIC_ENABLED, false));
            Assert.Equal(new[] { Services.Haptics.Type.Selection }, Services.Haptics.Triggered);
            Assert.Contains(Layers(), l => l.volume == 1f);

            Run(PRESS + "OnContinuePressed", "frames 2");
            Assert.False(Active("PauseMenu"));
            Assert.Equal(1f, Time.timeScale);
            Assert.False(Near(position, ball.transform.position));

            // Past the interstitial start delay, Restart shows one, counts a fail and plays a fresh game.
            Run("wait 30", PRESS + "OnPausePressed", PRESS + "Pause_OnRestartPressed", "frames 5");
            Assert.Equal(new[] { "pause_restart" }, Services.AdNetwork.InterstitialsShown);
            // The restart counts as a fail of level index 2, and the quit lowers the speed from
            // 1.0 to 0.9.
            Assert.Equal(1, GetInt(BucketGameplay.TIMES_LEVEL_FAILED, "2"));
            Assert.Equal(2, Gameplay().GetLevelNumber());
            Assert.Empty(Balls());
            Assert.Equal(0.9f, Difficulty(), 3);

            // Home within the global cool-down shows none and goes back to level select.
            Run(PRESS + "OnPausePressed", PRESS + "Pause_OnHomePressed", "frames 5");
            Assert.Single(Services.AdNetwork.InterstitialsShown);
            Assert.Null(Gameplay());
            Assert.Null(Find<Level>());
            Assert.NotNull(MonoSingleton<ScreenManager>.Instance.GetCurrentScreen().GetComponent<LevelSelectScreenLooper>());
            Assert.Equal(0.8f, Difficulty(), 3);
        }

        [Fact]
        public void DifficultyMovesWithinItsBoundsAndTheNextGamesBallsFollowIt()
        {
            // Starting speed 1.45.
            BootToLevel(1, 1.45f);
            // In 0.5 s a ball covers speed × 0.2 × 0.5 of the track, so 1.45 gives 0.145 of its
            // length.
            Assert.Equal(1.45f * 0.2f * 0.5f, TravelOfANewBall(out float length) / length, 3);

            // A quit lowers the speed by 0.1, and the restarted game runs at it.
            Run(PRESS + "OnPausePressed", PRESS + "Pause_OnRestartPressed", "frames 10");
            // The quit lowered the speed to 1.35, so the new ball covers 0.135 of the track.
            Assert.Equal(1.35f * 0.2f * 0.5f, TravelOfANewBall(out length) / length, 3);

            // From 1.35 two raises give 1.45 and then 1.55, which the upper bound holds at 1.5.
            LooperSaveManager.IncreaseDynamicDifficulty();
            LooperSaveManager.IncreaseDynamicDifficulty();
            Assert.Equal(1.5f, Difficulty(), 3);
            // Eleven drops from 1.5 would reach 0.4, which the lower bound holds at 0.5.
            for (int i = 0; i < 11; i++)
            {
                LooperSaveManager.DecreaseDynamicDifficulty();
            }
            Assert.Equal(0.5f, Difficulty(), 3);
        }

        [Fact]
        public void TheTutorialStepsWithEachPressAndPassesItsTapsButTheSecond()
        {
            BootToFirstLevel();
            FTUE ftue = Find<FTUE>();
            Func<string, string> text = path => ftue.transform.Find(path).GetComponent<UnityEngine.UI.Text>().text;
            // Both tutorial texts are localised format strings filled with a number, and no raw
            // FTUE key may remain in them.
            Assert.Equal(string.Format(TextManager.Get("FTUE.Tut2"), 2), text("Tutorial1/Text"));
            Assert.Equal(string.Format(TextManager.Get("FTUE.Tut3"), 1), text("Tutorial3/Text"));
            Assert.DoesNotContain("FTUE", text("Tutorial1/Text") + text("Tutorial3/Text"));

            // The step shown after each press and the ball count after it: the second press
            // advances the tutorial without launching a ball.
            string[] steps = { "Tutorial2", "Tutorial3", null };
            int[] balls = { 1, 1, 2 };
            for (int i = 0; i < steps.Length; i++)
            {
                Run("press FTUE.OnClick", "frames 1");
                Assert.Equal(balls[i], Balls().Length);
                // GetComponentsInChildren skips inactive objects, so this is the name of the only
                // active Tutorial child, or null after the last step.
                Assert.Equal(steps[i], ftue.GetComponentsInChildren<Transform>().Select(t => t.name).SingleOrDefault(n => n.StartsWith("Tutorial")));
                if (i == 0)
                {
                    // Sending the app to the background during the tutorial does not pause it.
                    Run("pause", "frames 1", "resume");
                    Assert.False(Active("PauseMenu"));
                    Assert.Equal(1f, Time.timeScale);
                }
            }
            // The tutorial hides after its last step, but TUTORIAL_COMPLETED is only saved once
            // the level is won.
            Assert.False(ftue.gameObject.activeSelf);
            Assert.False(GetBool(BucketProgress.TUTORIAL_COMPLETED));
        }

        [Fact]
        public void AFirstWinGivesXPThatFillsTheBarAndAnUnlockShowsTheRewardScreen()
        {
            List<bool> filled = new List<bool>();
            int closed = 0;
            Action<bool> onFilled = filled.Add;
            Action onClosed = () => closed++;
            // Handlers are attached before boot to catch every event and detached in finally so
            // these static events do not reach later tests.
            XPSystemEvents.XPBarFinishedFilling += onFilled;
            UIEvents.XPRewardClosed += onClosed;
            try
            {
                BootToFirstLevel();
                // Same tutorial win as the first-level test, waited through the win.
                Run("press FTUE.OnClick", "press FTUE.OnClick", "wait 2.5", "press FTUE.OnClick", "wait 3.2");
                // The first win gives 20 XP, shown as +20.
                Assert.Equal(20, MonoSingleton<XPManager>.Instance.GetXP());
                Assert.Contains("XPGained [Text] \"+20 XP\"", Run("show"));
                Run("wait 1.2");
                // The bar finishes filling once with false and reads 20 of the 40 needed.
                Assert.Equal(new[] { false }, filled);
                Assert.Contains("XP [Text] \"20/40\"", Run("show"));

                // Level 2 reaches the 40 XP unlock: the reward screen holds the auto-advance until closed.
                Run(PRESS + "Win_OnNextLevelPressed false", "frames 10", TAP, "wait 1.5", TAP, "wait 1.5", TAP, "wait 4.5");
                // The second fill reports true for the unlock, which grants one beat_neon item.
                Assert.Equal(new[] { false, true }, filled);
                Assert.Equal(40, MonoSingleton<XPManager>.Instance.GetXP());
                Assert.Equal(1, MonoSingleton<MutationHistoryManager>.Instance.GetItemQuantity("inv_beat_neon"));
                // Six more seconds pass with the reward screen still open and unclosed, holding
                // back the auto-advance.
                Run("wait 6");
                Assert.NotNull(Find<XPRewardScreen>());
                Assert.Equal(0, closed);

                // Closing raises XPRewardClosed once; the level number is unchanged until the
                // auto-advance then moves to index 2.
                Run("press XPRewardScreen.OnClosePressed", "frames 2");
                Assert.Equal(1, closed);
                Assert.Equal(1, Gameplay().GetLevelNumber());
                Run("wait 6");
                Assert.Equal(2, Gameplay().GetLevelNumber());
            }
            finally
            {
                XPSystemEvents.XPBarFinishedFilling -= onFilled;
                UIEvents.XPRewardClosed -= onClosed;
            }
        }

        [Fact]
        public void WinningTheLevelBeforeASpecialOneMarksItAvailableAndTheBarGoesHome()
        {
            // Index 8 is the level just before special index 9.
            BootToLevel(8);
            Run(TAP, TAP, "wait 2.5", TAP, "wait 3.5");
            Assert.True(Active("LevelComplete"));
            // Next Level is hidden because the following level is special.
            Assert.False(Active("Next Level"));
            Assert.Equal(State.COMPLETED, LevelState(8));
            // The special level becomes AVAILABLE_LOCKED, while the level after it is unlocked.
            Assert.Equal(State.AVAILABLE_LOCKED, LevelState(9));
            Assert.Equal(State.UNLOCKED, LevelState(10));

            // Without Next Level the bar goes home, and the game-over event reports auto_home.
            Run("wait 7");
            Assert.Null(Gameplay());
            Assert.NotNull(MonoSingleton<ScreenManager>.Instance.GetCurrentScreen().GetComponent<LevelSelectScreenLooper>());
            Assert.Equal("auto_home", NextOption());
        }

        [Fact]
        public void NextLevelBeforeASpecialLevelFromTheOnlyScreenReplacesItWithLevelSelect()
        {
            BootToFirstLevel();
            // Eight skips move from level index 0 to 8 while gameplay stays the only screen.
            for (int i = 0; i < 8; i++)
            {
                Run(PRESS + "OnSkipLevelPressed", "frames 5");
            }
            Run(TAP, TAP, "wait 2.5", TAP, "wait 3.5");
            Assert.True(Active("LevelComplete"));
            // Gameplay is the only screen on the stack when Next Level is pressed.
            Assert.Equal(1, MonoSingleton<ScreenManager>.Instance.GetScreenStackCount());

            // With nothing below it, gameplay is replaced by level select, and the log contains no
            // error.
            Assert.DoesNotContain("error", Run(PRESS + "Win_OnNextLevelPressed false", "frames 5"));
            Assert.Null(Gameplay());
            Assert.NotNull(MonoSingleton<ScreenManager>.Instance.GetCurrentScreen().GetComponent<LevelSelectScreenLooper>());
        }

        [Fact]
        public void TheFirstWinOfASpecialLevelGivesARarePrizeAfterTheDelay()
        {
            // Index 9 is the first special level.
            BootToLevel(9);
            Run(TAP, TAP, "wait 2.5", TAP, TAP, "wait 3.2");
            Assert.True(Active("LevelComplete"));
            Assert.Null(Find<XPRewardScreen>());

            // No XP on a special level: Double XP was never configured, and pressing it does nothing.
            Assert.DoesNotContain("error", Run("press DoubleXPButton.OnPressed"));

            // The win buttons wait for the prize.
            Run(PRESS + "Win_OnNextLevelPressed false", "frames 2");
            // Pressing Next Level does not leave until the prize has been shown.
            Assert.Equal(9, Gameplay().GetLevelNumber());
            // One second later the prize screen appears, while XP stays 0.
            Run("wait 1");
            Assert.NotNull(Find<XPRewardScreen>());
            Assert.Contains(TextManager.Get("XPRewardScreen.Prize"), Run("show"));
            Assert.Equal(0, MonoSingleton<XPManager>.Instance.GetXP());
            Assert.Equal(State.COMPLETED, LevelState(9));
            // Exactly one inventory item is now owned, and its rarity is rare or epic.
            KangaObjects.InventoryItem prize = Assert.Single(MonoSingleton<InventoryItemManager>.Instance.GetAllInventoryItems(),
                item => MonoSingleton<MutationHistoryManager>.Instance.GetItemQuantity(item.code) > 0);
            Assert.Contains(prize.rarity, new[] { "rare", "epic" });

            Run("press XPRewardScreen.OnClosePressed", "frames 2");
            Assert.Null(Find<XPRewardScreen>());
            // Closing the prize screen leaves the same level on screen.
            Assert.Equal(9, Gameplay().GetLevelNumber());
        }
    }
}
