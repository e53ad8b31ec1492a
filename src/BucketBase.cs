using System.Collections.Generic;

/// <summary>
/// A group of save keys: each bucket adds the keys it owns to the save manager's dictionary.
/// </summary>
public abstract class BucketBase
{
    public abstract string GetBucketKey();

    public virtual void AddKeys(Dictionary<string, BucketBase> keyBucketDict)
    {
    }
}
