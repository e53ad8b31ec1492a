using System.Collections.Generic;

namespace Kanga.Save
{
    /// <summary>
    /// The framework's save keys: the owned quantity of each inventory item (sub-key: item code),
    /// the player's id and the server's cached answers (sub-key: method:endpoint).
    /// </summary>
    public class BucketKanga : BucketBase
    {
        public const string INVENTORY_QUANTITY = "kanga_inventory_quantity";
        public const string PLAYER_ID = "kanga_player_id";
        public const string SERVER_CACHE = "kanga_cache";

        private const string BUCKET_KEY = "BUCKET_KANGA";

        public override string GetBucketKey()
        {
            return BUCKET_KEY;
        }

        public override void AddKeys(Dictionary<string, BucketBase> keyBucketDict)
        {
            base.AddKeys(keyBucketDict);

            keyBucketDict.Add(INVENTORY_QUANTITY, this);
            keyBucketDict.Add(PLAYER_ID, this);
            keyBucketDict.Add(SERVER_CACHE, this);
        }
    }
}
