using System;
using Core.Utils;

namespace Core
{
    /// <summary>
    /// Install time (saved on the first run) and the number of boots (counted once per start).
    /// </summary>
    public class UseStatsManager : MonoSingleton<UseStatsManager>
    {
        protected override void Init()
        {
            if (SaveDataManager.GetLong(BucketCore.INSTALL_TIME, 0) == 0)
            {
                SaveDataManager.SetLong(BucketCore.INSTALL_TIME, Date.GetEpochTimeMills());
            }
            SaveDataManager.SetInt(BucketCore.NUMBER_OF_BOOTS, GetNumberOfBoots() + 1);
        }

        public int GetNumberOfBoots()
        {
            return SaveDataManager.GetInt(BucketCore.NUMBER_OF_BOOTS, 0);
        }

        /// <summary>
        /// Calendar days in local time: installed at 23:59, one minute later it is 1 day.
        /// </summary>
        public int NumberOfDaysSinceInstallIgnoringTime()
        {
            DateTime installDay = DateTimeOffset.FromUnixTimeMilliseconds(SaveDataManager.GetLong(BucketCore.INSTALL_TIME, 0)).LocalDateTime.Date;
            return (DateTime.Now.Date - installDay).Days;
        }
    }
}
