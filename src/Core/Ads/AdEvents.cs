namespace Core.Ads
{
    public static class AdEvents
    {
        public delegate void AdLocationDelegate(string location);

        /// <summary>
        /// A rewarded video was shown at the given placement.
        /// </summary>
        public static event AdLocationDelegate RewardAdShown;

        public static void SendRewardAdShown(string location)
        {
            if (RewardAdShown != null)
            {
                RewardAdShown(location);
            }
        }
    }
}
