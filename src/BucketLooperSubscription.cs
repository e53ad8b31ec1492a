/*
 * Save bucket holding two pop-up counters. AddKeys maps both key names to this instance, so reads
 * and writes of them are routed here.
 */
using System.Collections.Generic;
using Core.Analytics;
using Core.Localisation;
using Core.Utils;
using UI;
using UnityEngine;

public class BucketLooperSubscription : BucketBase
{
    public const string NUMBER_OF_POP_UPS_SHOWN = "NUMBER_OF_POP_UPS_SHOWN";
    public const string NUMBER_OF_POP_UPS_AFTER_Y = "NUMBER_OF_POP_UPS_AFTER_Y";
    
    /// <summary>
    /// Bucket identifier returned by GetBucketKey, separate from the key names it registers.
    /// </summary>
    private const string BUCKET_KEY = "BUCKET_SKIDDY_CAR_SUBSCRIPTION";

    public override void AddKeys(Dictionary<string, BucketBase> keyBucketDict)
    {
        base.AddKeys(keyBucketDict);

        keyBucketDict.Add(NUMBER_OF_POP_UPS_SHOWN, this);
        keyBucketDict.Add(NUMBER_OF_POP_UPS_AFTER_Y, this);
    }

    public override string GetBucketKey()
    {
        return BUCKET_KEY;
    }
}
