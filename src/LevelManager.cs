using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Core.Utils;
using Core.Audio;
using Kanga.Market;

/// <summary>
/// Holds the server's levels in play order with their Bezier documents, and the player's progress
/// through them (the level states saved in BucketProgress).
/// </summary>
public class LevelManager : MonoSingleton<LevelManager>, LooperServers.LevelServer.IDelegate
{
    private const int LEVELS_PER_WORLD = 10;
    private const string VIP_TRACKS_DIR = "MusicScriptableObjects/VIP";

    private List<LooperServerObject.Level> m_levels = new List<LooperServerObject.Level>();
    private Dictionary<string, LooperServerObject.LevelBezierInfo> m_levelBezierInfos = new Dictionary<string, LooperServerObject.LevelBezierInfo>();

    // The slow-down for levels lost before applies to the first game after a boot, or after the
    // app comes back from a pause of at least resumeLevelLostSessionPausedDuration.
    private bool m_sessionResumed = true;
    private long m_pausedTime;

    #region Levels from the server

    public void RequestLevels()
    {
        new LooperServers.LevelServer(this).GetLevels(false);
    }

    public void GetLevelsSuccess(Kanga.ResponseObjectHandler objHandler)
    {
        SetLevels(objHandler);
    }

    public void GetLevelsCache(Kanga.ResponseObjectHandler objHandler)
    {
        SetLevels(objHandler);
    }

    public void GetLevelsFail(Hashtable error)
    {
        Debug.LogWarning("Levels request failed");
    }

    private void SetLevels(Kanga.ResponseObjectHandler objHandler)
    {
        Dictionary<string, LooperServerObject.Level> levelsByID = new Dictionary<string, LooperServerObject.Level>();
        foreach (LooperServerObject.Level level in objHandler.GetObjects<LooperServerObject.Level>())
        {
            levelsByID[level.objectID] = level;
        }

        m_levelBezierInfos.Clear();
        foreach (LooperServerObject.LevelBezierInfo info in objHandler.GetObjects<LooperServerObject.LevelBezierInfo>())
        {
            m_levelBezierInfos[info.objectID] = info;
        }

        m_levels.Clear();
        foreach (string levelID in objHandler.GetObjects<KangaObjects.LevelOrder>()[0].order)
        {
            LooperServerObject.Level level;
            if (levelsByID.TryGetValue(levelID, out level))
            {
                m_levels.Add(level);
            }
        }

        GameEvents.SendLevelsUpdatedEvent();
    }

    #endregion

    #region Levels

    public LooperServerObject.Level GetLevel(int index)
    {
        return IsLevelValid(index) ? m_levels[index] : null;
    }

    public LooperServerObject.LevelBezierInfo GetLevelBezierInfo(string levelResourceID)
    {
        LooperServerObject.LevelBezierInfo info;
        m_levelBezierInfos.TryGetValue(levelResourceID, out info);
        return info;
    }

    public string GetLevelIDFromIndex(int index)
    {
        return m_levels[index].objectID;
    }

    public int GetNumLevels()
    {
        return m_levels.Count;
    }

    public int GetLevelsPerWorld()
    {
        return LEVELS_PER_WORLD;
    }

    public bool IsLevelValid(int index)
    {
        return index >= 0 && index < m_levels.Count;
    }

    public bool IsLevelSpecial(int index)
    {
        // The index rule does not read the list (LevelExtension's List<Level> is a list of the
        // Level behaviour).
        return LevelExtension.IsSpecialLevel(null, index, LEVELS_PER_WORLD);
    }

    public bool IsLevelIndexLastStandardLevelInWorld(int index)
    {
        return IsLevelSpecial(index + 1);
    }

    /// <summary>
    /// The level of the gameplay screen being played; a replacing screen is configured with the
    /// same number as the one it replaces.
    /// </summary>
    public int GetCurrentLevel()
    {
        GameplayScreen screen = FindObjectOfType<GameplayScreen>();
        return screen != null ? screen.GetLevelNumber() : 0;
    }

    public int GetXPForCurrentLevel()
    {
        return GetLevel(GetCurrentLevel()).xpEarned;
    }

    #endregion

    #region Progress

    /// <summary>
    /// The saved state; the first level is always playable. Owning all levels is applied by the
    /// level cells.
    /// </summary>
    public BucketProgress.LevelState GetLevelState(int index)
    {
        BucketProgress.LevelState state = LooperSaveManager.GetSpecialLevelState(index);
        if (index == 0 && state == BucketProgress.LevelState.LOCKED)
        {
            state = BucketProgress.LevelState.UNLOCKED;
        }
        return state;
    }

    public bool HasCompletedLevelPreviously(int index)
    {
        return GetLevelState(index) == BucketProgress.LevelState.COMPLETED;
    }

    /// <summary>
    /// Index of the furthest completed level, -1 when none.
    /// </summary>
    public int GetLastLevelCompletedForCustomiseScreen()
    {
        for (int i = m_levels.Count - 1; i >= 0; i--)
        {
            if (HasCompletedLevelPreviously(i))
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Number (1-based, as shown to the player) of the furthest completed level, 0 when none.
    /// </summary>
    public int GetLastLevelCompleted()
    {
        return GetLastLevelCompletedForCustomiseScreen() + 1;
    }

    /// <summary>
    /// Saves the level complete and unlocks the next one. A special next level is made available
    /// (locked) by the gameplay screen, which also unlocks the level after it. The first level is
    /// the tutorial (FTUE), so completing it completes the tutorial.
    /// </summary>
    public void CompletedLevel(int index)
    {
        SaveDataManager.SetInt(BucketProgress.LEVEL_STATE, index.ToString(), (int)BucketProgress.LevelState.COMPLETED);
        if (index == 0)
        {
            SaveDataManager.SetBool(BucketProgress.TUTORIAL_COMPLETED, true);
        }
        if (!IsLevelSpecial(index + 1))
        {
            SetNextLevelUnlocked(index);
        }
        m_sessionResumed = false;
    }

    /// <summary>
    /// Unlocks the level after the given one if it is still locked; called with a special level,
    /// the player can go on without unlocking it.
    /// </summary>
    public void SetNextLevelUnlocked(int index)
    {
        int next = index + 1;
        if (IsLevelValid(next) && GetLevelState(next) == BucketProgress.LevelState.LOCKED)
        {
            SaveDataManager.SetInt(BucketProgress.LEVEL_STATE, next.ToString(), (int)BucketProgress.LevelState.UNLOCKED);
        }
    }

    public void RecordLevelLostIfNotCompleted(int index)
    {
        if (!HasCompletedLevelPreviously(index))
        {
            int lost = SaveDataManager.GetInt(BucketProgress.LEVEL_LOST_COUNT, index.ToString(), 0);
            SaveDataManager.SetInt(BucketProgress.LEVEL_LOST_COUNT, index.ToString(), lost + 1);
        }
        m_sessionResumed = false;
    }

    /// <summary>
    /// True for the first game after a boot or a long pause on a level not completed and lost at
    /// least resumeLevelLostGamesRequired times.
    /// </summary>
    public bool IsLevelIndexAllowedSlowDownOnResume(int index)
    {
        LooperServerObject.LooperGameSettings settings = LooperGameSettingsManager.Instance.GetGameSettings();
        int lost = SaveDataManager.GetInt(BucketProgress.LEVEL_LOST_COUNT, index.ToString(), 0);
        return m_sessionResumed && !HasCompletedLevelPreviously(index) && lost >= settings.resumeLevelLostGamesRequired;
    }

    private void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            m_pausedTime = Date.GetEpochTimeMills();
        }
        else if (Date.GetEpochTimeMills() - m_pausedTime >= LooperGameSettingsManager.Instance.GetGameSettings().resumeLevelLostSessionPausedDuration)
        {
            m_sessionResumed = true;
        }
    }

    #endregion

    #region All levels product

    public bool HasPurchasedAllLevels()
    {
        KangaObjects.Product product = MonoSingleton<ProductManager>.Instance.GetProductWithClientID(LooperProducts.GetUnlockAllLevelsClientID());
        if (product != null)
        {
            foreach (string code in product.GetInventoryItemCodes())
            {
                if (MonoSingleton<Kanga.MutationHistoryManager>.Instance.GetItemQuantity(code) > 0)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public void BuyAllLevels(System.Action<KangaObjects.Product, ProductManager.PurchaseResult> callback)
    {
        MonoSingleton<ProductManager>.Instance.BuyProduct(LooperProducts.GetUnlockAllLevelsClientID(), callback);
    }

    #endregion

    #region Audio

    public void PlayWinSFX()
    {
        MonoSingleton<AudioManager>.Instance.PlayOneShot(AudioClips.INGAME_LEVEL_COMPLETE, (int)AudioClips.EPriority.HIGH);
    }

    public void PlayLoseSFX()
    {
        MonoSingleton<AudioManager>.Instance.PlayOneShot(AudioClips.INGAME_LEVEL_FAILED, (int)AudioClips.EPriority.HIGH);
    }

    /// <summary>
    /// The VIP music, every SoundLayers asset under MusicScriptableObjects/VIP.
    /// </summary>
    public List<SoundLayers> GetVIPAudioVipTracks()
    {
        return new List<SoundLayers>(Resources.LoadAll<SoundLayers>(VIP_TRACKS_DIR));
    }

    #endregion
}
