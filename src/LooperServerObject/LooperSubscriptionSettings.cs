/*
 * Subscription settings carried inside the game settings. The class derives from GameSettings, so
 * its AddMappings adds the base mappings first and then names each subscription field.
 */
using System;
using Kanga;
using KangaObjects;

namespace LooperServerObject
{
    [Serializable]
    public class LooperSubscriptionSettings : KangaObjects.GameSettings
    {
        /// <summary>
        /// The counters default to 0 and subscriptionLengthMonthly to 1, kept if nothing assigns
        /// them; the string and array fields start null.
        /// </summary>
        public int showOnceAfterXWins = 0;
        public int showAfterYWins = 0;
        public int loopYFor = 0;
        
        public int subscriptionLengthMonthly = 1;
        
        public string productIDMonthly;

        public string vipInvItemClientID;

        /// <summary>
        /// Null by default, unlike the int fields, which have explicit initial values.
        /// </summary>
        public int[] levelsToUseVIPTracksOn;
    
        public int numberOfSpecialLevels = 0;

        public int showVIPButtonOnLevelCompleteEveryX = 0;
        protected override void AddMappings()
        {
            base.AddMappings();

            AddMapping<int>("showOnceAfterXWins", () => showOnceAfterXWins);
            AddMapping<int>("showAfterYWins", () => showAfterYWins);
            AddMapping<int>("loopYFor", () => loopYFor);
            
            AddMapping<int>("subscriptionLengthMonthly", () => subscriptionLengthMonthly);
            
            AddMapping<string>("productIDMonthly", () => productIDMonthly);

            AddMapping<string>("vipInvItemClientID", () => vipInvItemClientID);
            AddMapping<int[]>("levelsToUseVIPTracksOn", () => levelsToUseVIPTracksOn);
            AddMapping<int>("numberOfSpecialLevels", () => numberOfSpecialLevels);
            AddMapping<int>("showVIPButtonOnLevelCompleteEveryX", () => showVIPButtonOnLevelCompleteEveryX);
        }
    }
}
