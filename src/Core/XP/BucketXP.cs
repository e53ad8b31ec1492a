using System.Collections.Generic;

namespace Core.XP
{
    /// <summary>
    /// Save keys of the XP system, the equipped items and the item notifications.
    /// </summary>
    public class BucketXP : BucketBase
    {
        public const string XP_TOTAL = "xp_total";
        /// <summary>
        /// The equipped item's clientID, the category as the subkey.
        /// </summary>
        public const string EQUIPPED_ITEM = "xp_equipped_item";
        /// <summary>
        /// One flag per notification, its id as the subkey.
        /// </summary>
        public const string NOTIFICATION_UNREAD = "xp_notification_unread";

        private const string BUCKET_KEY = "BUCKET_XP";

        public override string GetBucketKey()
        {
            return BUCKET_KEY;
        }

        public override void AddKeys(Dictionary<string, BucketBase> keyBucketDict)
        {
            base.AddKeys(keyBucketDict);

            keyBucketDict.Add(XP_TOTAL, this);
            keyBucketDict.Add(EQUIPPED_ITEM, this);
            keyBucketDict.Add(NOTIFICATION_UNREAD, this);
        }
    }
}
