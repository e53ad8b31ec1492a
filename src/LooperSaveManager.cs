/*
 * Save manager that registers the game's four buckets and offers static helpers over the shared
 * SaveDataManager storage. The helpers cover special level states, keyed by level index under
 * LEVEL_STATE, and a dynamic difficulty speed that steps up or down within configured bounds.
 */
using Core.Utils;
using UI;
using UnityEngine;
using Kanga.Save;
using LooperServerObject;

public class LooperSaveManager : KangaSaveDataManager
{
    public static new LooperSaveManager Instance
    {
        get
        {
            return MonoSingleton<SaveDataManager>.GetTypedInstance<LooperSaveManager>();
        }
    }

    protected override void CreateBuckets()
    {
        //base
        base.CreateBuckets();

        AddBucket(new BucketBootStrap(), false);
        AddBucket(new BucketProgress(), false);
        AddBucket(new BucketGameplay(), false);
        AddBucket(new BucketLooperSubscription(), false);
    }

    public static BucketProgress.LevelState GetSpecialLevelState(int levelIndex)
    {
        // The level index, as a string, is the sub-key; an unset level reads as 0, which casts to
        // LOCKED.
        return (BucketProgress.LevelState)SaveDataManager.GetInt(BucketProgress.LEVEL_STATE, levelIndex.ToString(), 0);
    }

    public static void SetSpecialLevelComplete(int levelIndex)
    {
        SaveDataManager.SetInt(BucketProgress.LEVEL_STATE, levelIndex.ToString(), (int)BucketProgress.LevelState.COMPLETED);
    }

    public static void SetSpecialLevelAvailableLocked(int levelIndex)
    {
        SaveDataManager.SetInt(BucketProgress.LEVEL_STATE, levelIndex.ToString(), (int)BucketProgress.LevelState.AVAILABLE_LOCKED);
    }

    public static void SetSpecialLevelAvailableUnLocked(int levelIndex)
    {
        SaveDataManager.SetInt(BucketProgress.LEVEL_STATE, levelIndex.ToString(), (int)BucketProgress.LevelState.UNLOCKED);
    }

    /// <summary>
    /// Reads the stored speed, or startSpeed if none is saved, adds incrementSpeed and clamps at
    /// maxSpeed. Example: start 1.0, step 0.25 and max 1.4 give 1.25, then 1.4 after clamping.
    /// </summary>
    public static void IncreaseDynamicDifficulty()
    {
        LooperGameSettings gameSettings         = LooperGameSettingsManager.Instance.GetGameSettings();

        // While dynamic difficulty is inactive nothing is read or written, so the saved speed
        // stays unchanged.
        if (gameSettings.dynamicDifficulty.active)
        {
            
            float startSpeed        = gameSettings.dynamicDifficulty.startSpeed;
            float incrementSpeed    = SaveDataManager.GetFloat(BucketGameplay.DYNAMIC_DIFFICULTY_SPEED, startSpeed);

            incrementSpeed += gameSettings.dynamicDifficulty.incrementSpeed;

            // Only the top is clamped here; a stored value below minSpeed is not raised.
            if (incrementSpeed > gameSettings.dynamicDifficulty.maxSpeed)
            {
                incrementSpeed = gameSettings.dynamicDifficulty.maxSpeed;
            }

            SaveDataManager.SetFloat(BucketGameplay.DYNAMIC_DIFFICULTY_SPEED, incrementSpeed);
        }
    }

    /// <summary>
    /// Mirror of IncreaseDynamicDifficulty: subtracts decrementSpeed from the stored or start speed
    /// and clamps at minSpeed.
    /// </summary>
    public static void DecreaseDynamicDifficulty()
    {
        LooperGameSettings gameSettings = LooperGameSettingsManager.Instance.GetGameSettings();

        if (gameSettings.dynamicDifficulty.active)
        {
            float startSpeed = gameSettings.dynamicDifficulty.startSpeed;
            float decrementSpeed = SaveDataManager.GetFloat(BucketGameplay.DYNAMIC_DIFFICULTY_SPEED, startSpeed);

            decrementSpeed -= gameSettings.dynamicDifficulty.decrementSpeed;

            if (decrementSpeed < gameSettings.dynamicDifficulty.minSpeed)
            {
                decrementSpeed = gameSettings.dynamicDifficulty.minSpeed;
            }

            SaveDataManager.SetFloat(BucketGameplay.DYNAMIC_DIFFICULTY_SPEED, decrementSpeed);
        }
    }
}
