using System.Collections.Generic;

namespace Kanga.Save
{
    /// <summary>
    /// The framework's save keys: the owned quantity of each inventory item (sub-key: item code).
    /// </summary>
    public class BucketKanga : BucketBase
    {
        public const string INVENTORY_QUANTITY = "kanga_inventory_quantity";

        private const string BUCKET_KEY = "BUCKET_KANGA";

        public override string GetBucketKey()
        {
            return BUCKET_KEY;
        }

        public override void AddKeys(Dictionary<string, BucketBase> keyBucketDict)
        {
            base.AddKeys(keyBucketDict);

            keyBucketDict.Add(INVENTORY_QUANTITY, this);
        }
    }
}
