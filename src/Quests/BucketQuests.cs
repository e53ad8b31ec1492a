using System.Collections.Generic;

namespace Quests
{
    /// <summary>
    /// Save keys of the quest system; each is used with the quest id (and objective index) as sub-key.
    /// </summary>
    public class BucketQuests : BucketBase
    {
        public const string QUEST_STATE = "quest_state";
        public const string QUEST_ORDER = "quest_order";
        public const string QUEST_PROGRESS = "quest_progress";
        /// <summary>
        /// The queue index of the next mission, read and written by MissionHandler.
        /// </summary>
        public const string CURRENT_QUEST_INDEX = "current_quest_index";

        private const string BUCKET_KEY = "BUCKET_QUESTS";

        public override string GetBucketKey()
        {
            return BUCKET_KEY;
        }

        public override void AddKeys(Dictionary<string, BucketBase> keyBucketDict)
        {
            base.AddKeys(keyBucketDict);

            keyBucketDict.Add(QUEST_STATE, this);
            keyBucketDict.Add(QUEST_ORDER, this);
            keyBucketDict.Add(QUEST_PROGRESS, this);
            keyBucketDict.Add(CURRENT_QUEST_INDEX, this);
        }
    }
}
