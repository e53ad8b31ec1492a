/*
 * Boots on a fresh save and checks the game goes straight into the first level with the tutorial
 * overlay showing, then marks the tutorial completed and checks that a reboot keeping the save
 * opens on the start screen with no level running.
 */
using Core.Utils;
using Xunit;

namespace Game.Tests
{
    public class BootTests
    {
        [Fact]
        public void FirstLaunchGoesIntoLevelOneWithTheTutorialAndALaterOneToTheStartScreen()
        {
            TestGame.Boot();
            string shown = TestGame.Run("frames 120", "show");

            // Level index 0 is the one shown as Level 1.
            Assert.Equal(0, TestGame.Find<GameplayScreen>().GetLevelNumber());
            Assert.True(TestGame.Find<FTUE>().gameObject.activeInHierarchy);
            Assert.Contains("Level 1", shown);
            Assert.Null(TestGame.Find<StartScreen>());

            SaveDataManager.SetBool(BucketProgress.TUTORIAL_COMPLETED, true);
            TestGame.Boot(keepSave: true);
            TestGame.Run("frames 120");

            Assert.NotNull(TestGame.Find<StartScreen>());
            Assert.Null(TestGame.Find<GameplayScreen>());
        }
    }
}
