/*
 * Save bucket for level progress: level states, last level played, tutorial and challenge
 * completion, and VIP counters. AddKeys maps each key name to this instance after the base keys.
 */
using System.Collections.Generic;

public class BucketProgress : BucketBase
{
    private const string BUCKET_KEY = "BUCKET_PROGRESS";    
    
    /// <summary>
    /// Saved as its int value and cast back by LooperSaveManager. An unset level reads as 0, which
    /// is LOCKED, so reordering members changes what saved numbers mean.
    /// </summary>
    public enum LevelState
    {
        LOCKED,
        UNLOCKED,
        COMPLETED,
        AVAILABLE_LOCKED,
        /// <summary>
        /// Its value, 4, equals the number of members declared before it.
        /// </summary>
        NUM
    }

    public const string LEVEL_STATE = "level_state";
    public const string LAST_LEVEL_PLAYED = "last_level_played";

    public const string TUTORIAL_COMPLETED = "tutorial_completed";

    public const string LEVEL_LOST_COUNT = "level_lost_count_";

    public const string HAS_SEEN_SPECIAL_LEVEL_NEXT_POP_UP = "HAS_SEEN_SPECIAL_LEVEL_NEXT_POP_UP";

    public const string CHALLENGES_COMPLETED = "CHALLENGES_COMPLETED";

    public const string VIP_AUDIO_TRACK_INDEX = "VIP_AUDIO_TRACK_INDEX";
    
    public const string VIP_LEVEL_COMPLETE_BUTTON_SHOW_COUNT = "VIP_LEVEL_COMPLETE_BUTTON_SHOW_COUNT";
    
    public override string GetBucketKey()
    {
        return BUCKET_KEY;
    }

    public override void AddKeys(Dictionary<string, BucketBase> keyBucketDict)
    {
        base.AddKeys(keyBucketDict);

        keyBucketDict.Add(LAST_LEVEL_PLAYED, this);
        keyBucketDict.Add(LEVEL_STATE, this);
        keyBucketDict.Add(TUTORIAL_COMPLETED, this);
        keyBucketDict.Add(LEVEL_LOST_COUNT, this);
        keyBucketDict.Add(HAS_SEEN_SPECIAL_LEVEL_NEXT_POP_UP, this);
        keyBucketDict.Add(CHALLENGES_COMPLETED, this);
        keyBucketDict.Add(VIP_AUDIO_TRACK_INDEX, this);
        keyBucketDict.Add(VIP_LEVEL_COMPLETE_BUTTON_SHOW_COUNT, this);
    }
}
