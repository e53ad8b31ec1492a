/*
 * Server-delivered settings for the game, extending the shared GameSettings with nested groups for
 * video rewards, interstitial ads, dynamic difficulty, shader memory thresholds and subscription
 * options. Each class names its fields in AddMappings, one string name and getter lambda per
 * field. Each nested group is itself a ServerObjectBase subclass and maps as one named field of
 * its parent.
 */
using System;
using LooperServerObject;

namespace LooperServerObject
{
    /// <summary>
    /// The constructor only chains to the base. Field initializers give
    /// resumeLevelLostSessionPausedDuration 5000 and create performanceShaderSettings; every other
    /// field starts at its type default, null for strings, arrays and the other groups.
    /// </summary>
    [Serializable]
    public class LooperGameSettings : KangaObjects.GameSettings 
    {
        public LooperGameSettings() : base()
        {
        }   

        /// <summary>
        /// Video reward settings, with one option set per reward kind plus one flag shared by all
        /// of them.
        /// </summary>
        [Serializable]
        public class GameVideoRewards : Kanga.ServerObjectBase 
        {
            [Serializable]
            public class RewardOptions : Kanga.ServerObjectBase 
            {
                public int loseThreshold;
                public int reappearEveryX;
                public bool active;
                public float value;

                /// <summary>
                /// Settings data must use the mapping strings, not the field names; they match
                /// here, but renaming a field leaves its string unchanged.
                /// </summary>
                protected override void AddMappings() 
                {  
                    // Each lambda reads the field when it is invoked, so it sees the current value
                    // rather than one taken when AddMappings ran.
                    AddMapping<int   >("loseThreshold", () => loseThreshold);
                    AddMapping<int   >("reappearEveryX", () => reappearEveryX);
                    AddMapping<bool  >("active", () => active);
                    AddMapping<float >("value", () => value);
                }
            }
            
            /// <summary>
            /// The four options share one type, so each has its own active flag, thresholds and
            /// value.
            /// </summary>
            public RewardOptions slowDown;
            public RewardOptions helpingHand;
            public RewardOptions solution;
            public RewardOptions skip;
            
            public bool appearOnTop;

            protected override void AddMappings() 
            {  
                AddMapping<RewardOptions >("slowDown", () => slowDown);
                AddMapping<RewardOptions >("helpingHand", () => helpingHand);
                AddMapping<RewardOptions >("solution", () => solution);
                AddMapping<RewardOptions >("skip", () => skip);
                AddMapping<bool          >("appearOnTop", () => appearOnTop);
            }
        }
        /// <summary>
        /// Pairs a location name with whether an interstitial may show there; the mapped names
        /// match the field names.
        /// </summary>
        [Serializable]
		public class InterstitialLocation : Kanga.ServerObjectBase 
        {
            protected override void AddMappings() 
            {  
                AddMapping<string   >("location", () => location);
                AddMapping<bool     >("canShow", () => canShow);
            }

            public string   location;
            public bool     canShow;
        }

        /// <summary>
        /// Ad limits held as plain ints, with per-location rules in interstitialLocations, which
        /// maps as an array of the nested type.
        /// </summary>
        [Serializable]
        public class AdsSettings : Kanga.ServerObjectBase
        {
            protected override void AddMappings() 
            {  
                AddMapping<int                         >("firstTimeInterstitialStartDelay", () => firstTimeInterstitialStartDelay);
                AddMapping<int                         >("minGamesBetweenInterstitials", () => minGamesBetweenInterstitials);
                AddMapping<int                         >("minTimeBetweenGameInterstitial", () => minTimeBetweenGameInterstitial);
                AddMapping<int                         >("interstitialGlobalCoolDown", () => interstitialGlobalCoolDown);
                AddMapping<int                         >("interstitialStartDelay", () => interstitialStartDelay);
                AddMapping<int                         >("rewardAdsInterstitialCoolDown", () => rewardAdsInterstitialCoolDown);
                AddMapping<InterstitialLocation[]      >("interstitialLocations", () => interstitialLocations);
            }

            public int firstTimeInterstitialStartDelay;
            public int minGamesBetweenInterstitials;
            public int minTimeBetweenGameInterstitial;
            public int interstitialGlobalCoolDown;
            public int interstitialStartDelay;
            public int rewardAdsInterstitialCoolDown;
            public InterstitialLocation[] interstitialLocations;
        }

        /// <summary>
        /// Bounds and steps used by LooperSaveManager on the saved speed. The value starts at
        /// startSpeed, rises by incrementSpeed up to maxSpeed and falls by decrementSpeed down to
        /// minSpeed, but only while active is true.
        /// </summary>
        [Serializable]
        public class DynamicDifficulty : Kanga.ServerObjectBase
        {
            protected override void AddMappings() 
            {  
                AddMapping<bool     >("active", () => active);
                AddMapping<float    >("startSpeed", () => startSpeed);
                AddMapping<float    >("minSpeed", () => minSpeed);
                AddMapping<float    >("maxSpeed", () => maxSpeed);
                AddMapping<float    >("incrementSpeed", () => incrementSpeed);
                AddMapping<float    >("decrementSpeed", () => decrementSpeed);
            }

            public bool active;

            public float startSpeed;
            public float minSpeed;
            public float maxSpeed;
            public float incrementSpeed;
            public float decrementSpeed;
        }

        /// <summary>
        /// Separate memory thresholds so Android and iOS can be set apart.
        /// </summary>
        [Serializable]
        public class PerformanceShaderGameSettings : Kanga.ServerObjectBase
        {
            protected override void AddMappings() 
            {  
                AddMapping<int     >("requiredMemoryForTrackShaderAndroid", () => requiredMemoryForTrackShaderAndroid);
                AddMapping<int     >("requiredMemoryForTrackShaderIOS", () => requiredMemoryForTrackShaderIOS);
            }

            public int requiredMemoryForTrackShaderAndroid;
            public int requiredMemoryForTrackShaderIOS;
        }

        /// <summary>
        /// Each of these sixteen fields has a mapping under its own name in AddMappings below; a
        /// field added here follows the same pairing.
        /// </summary>
        public string                                  noAdsClientID;    
        public string                                  unlockAllLevelsClientID;    
        public GameVideoRewards                        gameVideoRewards;
        public DynamicDifficulty                       dynamicDifficulty;
        public float                                   gameOverDelay;
        public bool                                    spawnPointIndicatorVisible;
        public float                                   specialLevelPrizeGiveAwayDelay;
        public bool                                    showSpecialLevelPreviewImage;
        public string[]                                specialLevelGiveAwayRarityCodes;
        /// <summary>
        /// Defaults to 5000 rather than 0, unlike the other numeric fields here.
        /// </summary>
        public long                                    resumeLevelLostSessionPausedDuration = 5 * 1000;
        public long                                    nextLevelAutoPressTime;
        public float                                   resumeLevelLostSpeedModifier;
        public int                                     resumeLevelLostGamesRequired;
        public LooperSubscriptionSettings              looperSubscriptionSettings;
        public AdsSettings                             adsSettings;
        /// <summary>
        /// Created eagerly, so it is non-null before any settings arrive, unlike the other nested
        /// groups.
        /// </summary>
        public PerformanceShaderGameSettings           performanceShaderSettings = new PerformanceShaderGameSettings();

        protected override void AddMappings() 
        {  
            // Base mappings come first, so inherited fields stay mapped alongside these.
            base.AddMappings();

            AddMapping<string                      >("noAdsClientID", () => noAdsClientID);
            AddMapping<string                      >("unlockAllLevelsClientID", () => unlockAllLevelsClientID);
            AddMapping<GameVideoRewards            >("gameVideoRewards", () => gameVideoRewards);
            AddMapping<DynamicDifficulty           >("dynamicDifficulty", () => dynamicDifficulty);
            AddMapping<float                       >("gameOverDelay", () => gameOverDelay);
            AddMapping<bool                        >("spawnPointIndicatorVisible", () => spawnPointIndicatorVisible);
            AddMapping<string[]                    >("specialLevelGiveAwayRarityCodes", () => specialLevelGiveAwayRarityCodes);
            AddMapping<float                       >("specialLevelPrizeGiveAwayDelay", () => specialLevelPrizeGiveAwayDelay);
            AddMapping<PerformanceShaderGameSettings    >("performanceShaderSettings", () => performanceShaderSettings);
            AddMapping<long                        >("nextLevelAutoPressTime", () => nextLevelAutoPressTime);
            AddMapping<float                       >("resumeLevelLostSpeedModifier", () => resumeLevelLostSpeedModifier);
            AddMapping<int                         >("resumeLevelLostGamesRequired", () => resumeLevelLostGamesRequired);
            AddMapping<bool                        >("showSpecialLevelPreviewImage", () => showSpecialLevelPreviewImage);
            AddMapping<long                        >("resumeLevelLostSessionPausedDuration", () => resumeLevelLostSessionPausedDuration);
            // LooperSubscriptionSettings itself derives from GameSettings, so this group carries
            // the base mappings too.
            AddMapping<LooperSubscriptionSettings  >("looperSubscriptionSettings", () => looperSubscriptionSettings);
            AddMapping<AdsSettings                 >("adsSettings", () => adsSettings);
        }

    }
}
