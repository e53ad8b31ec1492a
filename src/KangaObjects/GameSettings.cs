/*
 * Reads the server's game document into fields. Fill runs the mappings that each AddMappings
 * override registers, and a mapped field of one of the nested types below gets a new instance
 * filled from the JSON object under its key. Arrays become new arrays with one element per JSON
 * entry. Nested objects and arrays are replaced rather than updated, so a key missing inside them
 * reads as the field's default, while a key missing at the top level leaves the field as it was.
 */
using System;
using Kanga;

namespace KangaObjects
{
    /// <summary>
    /// The framework's part of the server's game document; a game subclasses it to add its own.
    /// </summary>
    [Serializable]
    public class GameSettings : ServerObjectDocument
    {
        #region Server Object

        /// <summary>
        /// ReadValue creates nested types with Activator.CreateInstance, so each of these classes
        /// needs a public parameterless constructor; giving one only constructors with parameters
        /// breaks reading.
        /// </summary>
        [Serializable]
        public class InterstitialLocationSetting : ServerObjectBase
        {
            public string location;
            public bool canShow;

            protected override void AddMappings()
            {
                AddMapping<string>("location", () => location);
                AddMapping<bool>("canShow", () => canShow);
            }
        }

        /// <summary>
        /// Interstitial timing rules, all in milliseconds.
        /// </summary>
        [Serializable]
        public class AdSettings : ServerObjectBase
        {
            /// <summary>
            /// These are read with GetInt64, so a JSON value with a fraction, or one outside the
            /// long range, throws instead of being rounded.
            /// </summary>
            public long rewardAdInterstitialCooldown;
            public long interstitialGlobalCoolDown;
            public long interstitialStartDelay;
            public long firstTimeInterstitialStartDelay;
            public InterstitialLocationSetting[] interstitialLocationSettings;

            protected override void AddMappings()
            {
                AddMapping<long>("rewardAdInterstitialCooldown", () => rewardAdInterstitialCooldown);
                AddMapping<long>("interstitialGlobalCoolDown", () => interstitialGlobalCoolDown);
                AddMapping<long>("interstitialStartDelay", () => interstitialStartDelay);
                AddMapping<long>("firstTimeInterstitialStartDelay", () => firstTimeInterstitialStartDelay);
                // Each JSON entry becomes a new InterstitialLocationSetting; for example, a list
                // of two objects gives an array of length two, each element filled by its own
                // mappings.
                AddMapping<InterstitialLocationSetting[]>("interstitialLocationSettings", () => interstitialLocationSettings);
            }
        }

        /// <summary>
        /// A local notification scheduled when the app pauses; title and message are text keys.
        /// </summary>
        [Serializable]
        public class PushNotificationInfo : ServerObjectBase
        {
            public long timeInMilliSeconds;
            public string title;
            public string message;

            protected override void AddMappings()
            {
                AddMapping<long>("timeInMilliSeconds", () => timeInMilliSeconds);
                AddMapping<string>("title", () => title);
                AddMapping<string>("message", () => message);
            }
        }

        [Serializable]
        public class SubscriptionSettings : ServerObjectBase
        {
            public bool enabled;
            public string productID;
            public int showSubscriptionButtonAfterXDays;

            protected override void AddMappings()
            {
                AddMapping<bool>("enabled", () => enabled);
                AddMapping<string>("productID", () => productID);
                AddMapping<int>("showSubscriptionButtonAfterXDays", () => showSubscriptionButtonAfterXDays);
            }
        }

        [Serializable]
        public class QuestSettings : ServerObjectBase
        {
            public bool shouldQuestsBeRandom;

            protected override void AddMappings()
            {
                AddMapping<bool>("shouldQuestsBeRandom", () => shouldQuestsBeRandom);
            }
        }

        /// <summary>
        /// The consent texts of the current version, and whether the game may be played without
        /// consent.
        /// </summary>
        [Serializable]
        public class GDPRSettings : Core.GDPR.GDPRData
        {
            public bool allowNoConsent;

            protected override void AddMappings()
            {
                // Runs GDPRData's own mappings first; dropping this call stops those fields from
                // being read.
                base.AddMappings();

                AddMapping<bool>("allowNoConsent", () => allowNoConsent);
            }
        }

        #endregion

        public string abGroup;
        public AdSettings adSettings;
        public PushNotificationInfo[] pushNotificationInfos;
        public SubscriptionSettings subscriptionSettings;
        public QuestSettings questSettings;
        public GDPRSettings gdpr;

        /// <summary>
        /// Each key must name a field, not a property, because AddMapping casts the lambda body to
        /// a member and that member to FieldInfo.
        /// </summary>
        protected override void AddMappings()
        {
            // Registers objectID first; without this call the document's id is never read.
            base.AddMappings();

            AddMapping<string>("abGroup", () => abGroup);
            AddMapping<AdSettings>("adSettings", () => adSettings);
            AddMapping<PushNotificationInfo[]>("pushNotificationInfos", () => pushNotificationInfos);
            AddMapping<SubscriptionSettings>("subscriptionSettings", () => subscriptionSettings);
            AddMapping<QuestSettings>("questSettings", () => questSettings);
            AddMapping<GDPRSettings>("gdpr", () => gdpr);
        }

        /// <summary>
        /// Returns null while no Fill has read an adSettings key and nothing else has set the
        /// field.
        /// </summary>
        public AdSettings GetAdSettings()
        {
            return adSettings;
        }
    }
}
