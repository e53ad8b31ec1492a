/*
 * Save bucket that maps two key names, the save version and the first no-ads version, to itself,
 * so lookups of either key in the shared dictionary resolve here.
 */
using System.Collections.Generic;

public class BucketBootStrap : BucketBase
{
    public const string SAVE_VERSION_KEY = "save_version";
    public const string NO_ADS_VERSION_KEY = "first_no_ads_version_key";
    
    private const string BUCKET_KEY = "BUCKET_BOOT_STRAP";
    
    public override string GetBucketKey()
    {
        return BUCKET_KEY;
    }

    public override void AddKeys(Dictionary<string, BucketBase> keyBucketDict)
    {
        base.AddKeys(keyBucketDict);

        // Dictionary.Add throws when a key is already present, so neither string may match a key
        // from the base class or another bucket.
        keyBucketDict.Add(SAVE_VERSION_KEY, this);
        
        keyBucketDict.Add(NO_ADS_VERSION_KEY, this);
    }
}
