using Core.Utils;

namespace Kanga.Save
{
    /// <summary>
    /// Adds the framework's buckets; the game's manager adds its own after them.
    /// </summary>
    public class KangaSaveDataManager : SaveDataManager
    {
        protected override void CreateBuckets()
        {
            base.CreateBuckets();

            AddBucket(new BucketCore(), false);
            AddBucket(new BucketKanga(), false);
            AddBucket(new Core.XP.BucketXP(), false);
            AddBucket(new Quests.BucketQuests(), false);
        }
    }
}
