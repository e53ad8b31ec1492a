namespace Core.Ads
{
    /// <summary>
    /// Describes one rewarded video placement and the reward it grants; its values are set only in
    /// the constructor.
    /// </summary>
    public class AdPlacement
    {
        private string rewardName;
        private int rewardAmount;
        private string placementName;

        public AdPlacement(string placementName, string rewardName, int rewardAmount)
        {
            this.placementName = placementName;
            this.rewardName = rewardName;
            this.rewardAmount = rewardAmount;
        }

        /// <summary>
        /// Gets the reward name.
        /// </summary>
        /// <returns>The reward name.</returns>
        public string getRewardName()
        {
            return this.rewardName;
        }

        /// <summary>
        /// Gets the reward amount.
        /// </summary>
        /// <returns>The reward amount.</returns>
        public int getRewardAmount()
        {
            return this.rewardAmount;
        }

        /// <summary>
        /// Gets the name of the placement.
        /// </summary>
        /// <returns>The placement name.</returns>
        public string getPlacementName()
        {
            return this.placementName;
        }

        public override string ToString()
        {
            // Joins the fields with " : ", for example "p1 : coins : 50", for logging.
            return this.placementName + " : " + this.rewardName + " : " + this.rewardAmount;
        }
    }
}
