/*
 * Registers the framework's save keys with SaveDataManager. AddKeys maps each key constant to this
 * bucket, and the save calls refuse any key missing from that map. A new key therefore needs both
 * a constant and a line in AddKeys, and a key that another bucket already registered makes
 * Dictionary.Add throw.
 */
using System.Collections.Generic;

namespace Core.Utils
{
    /// <summary>
    /// The framework's own keys, and the keys that game code names directly without a game bucket
    /// registering them.
    /// </summary>
    public class BucketCore : BucketBase
    {
        public const string INSTALL_TIME = "core_install_time";
        public const string NUMBER_OF_BOOTS = "core_number_of_boots";
        public const string AUDIO_ENABLED = "core_audio_enabled";
        public const string HAPTIC_ENABLED = "core_haptic_enabled";
        public const string SLOW_DEVICE_CHECKED = "core_slow_device_checked";
        public const string SLOW_DEVICE = "core_slow_device";
        public const string IMGUI_DEBUG = "core_imgui_debug";

        /// <summary>
        /// These three names lack the core_ prefix that the keys above use.
        /// </summary>
        public const string GDPR_AGREED = "agreed_";
        public const string GDPR_TIME_AGREED = "time_agreed_";
        public const string HAS_SEEN_FTUE = "has_seen_ftue";

        private const string BUCKET_KEY = "BUCKET_CORE";

        public override string GetBucketKey()
        {
            return BUCKET_KEY;
        }

        public override void AddKeys(Dictionary<string, BucketBase> keyBucketDict)
        {
            // The base AddKeys adds nothing, so the order of registration here has no effect.
            base.AddKeys(keyBucketDict);

            keyBucketDict.Add(INSTALL_TIME, this);
            keyBucketDict.Add(NUMBER_OF_BOOTS, this);
            keyBucketDict.Add(AUDIO_ENABLED, this);
            keyBucketDict.Add(HAPTIC_ENABLED, this);
            keyBucketDict.Add(SLOW_DEVICE_CHECKED, this);
            keyBucketDict.Add(SLOW_DEVICE, this);
            keyBucketDict.Add(IMGUI_DEBUG, this);

            keyBucketDict.Add(GDPR_AGREED, this);
            keyBucketDict.Add(GDPR_TIME_AGREED, this);
            keyBucketDict.Add(HAS_SEEN_FTUE, this);
        }
    }
}
