using System;

namespace Core.XP
{
    public static class XPSystemEvents
    {
        /// <summary>
        /// The XP bar's fill ended; goToReward when the reward screen shows next (false when the
        /// fill was skipped or reached no unlock).
        /// </summary>
        public static event Action<bool> XPBarFinishedFilling;

        /// <summary>
        /// XP was given; the argument is the new total.
        /// </summary>
        public static event Action<int> XPAdded;

        public static void SendXPBarFinishedFilling(bool goToReward)
        {
            if (XPBarFinishedFilling != null)
                XPBarFinishedFilling(goToReward);
        }

        public static void SendXPAdded(int totalXP)
        {
            if (XPAdded != null)
                XPAdded(totalXP);
        }
    }
}
