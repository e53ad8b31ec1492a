/*
 * Save bucket for gameplay counters and the dynamic difficulty speed. AddKeys lets the base class
 * add its keys first, then maps each of its own key names to this instance.
 */
using System.Collections.Generic;

public class BucketGameplay : BucketBase
{
    public const string TIMES_LEVEL_FAILED = "times_level_failed";
    public const string SLOWDOWN_TUTORIAL_COUNT = "slowdown_tutorial_count";
    public const string SOLUTION_TUTORIAL_COUNT = "solution_tutorial_count";
    public const string HELPINGHAND_TUTORIAL_COUNT = "helpinghand_tutorial_count";
    public const string CHALLENGES_BEATEN = "challenges_beaten";
    public const string DYNAMIC_DIFFICULTY_SPEED = "dynamic_difficulty";
    /// <summary>
    /// Registered exactly as written, trailing underscore included.
    /// </summary>
    public const string SPECIAL_LEVEL_HAND_LEVEL_SEEN = "special_level_hand_level_seen_";

    private const string BUCKET_KEY = "BUCKET_GAMEPLAY_STATS";

    public override string GetBucketKey()
    {
        return BUCKET_KEY;
    }

    public override void AddKeys(Dictionary<string, BucketBase> keyBucketDict)
    {
        base.AddKeys(keyBucketDict);

        // Dictionary.Add throws on a key already present, so none of these strings may equal a key
        // added by the base class or by any other bucket sharing the dictionary.
        keyBucketDict.Add(TIMES_LEVEL_FAILED, this);
        keyBucketDict.Add(SLOWDOWN_TUTORIAL_COUNT, this);
        keyBucketDict.Add(SOLUTION_TUTORIAL_COUNT, this);
        keyBucketDict.Add(HELPINGHAND_TUTORIAL_COUNT, this);
        keyBucketDict.Add(CHALLENGES_BEATEN, this);
        keyBucketDict.Add(DYNAMIC_DIFFICULTY_SPEED, this);
        keyBucketDict.Add(SPECIAL_LEVEL_HAND_LEVEL_SEEN, this);
    }
}
