using UnityEngine;

namespace Core.Utils
{
    /// <summary>
    /// Judges once whether the device is slow, from the frame time while a level plays, and saves
    /// the answer.
    /// </summary>
    public static class SlowDeviceCheck
    {
        private const float SLOW_FRAME_TIME = 1f / 30f;

        public static bool IsCheckNeeded()
        {
            return !SaveDataManager.GetBool(BucketCore.SLOW_DEVICE_CHECKED);
        }

        public static void StartCheck(bool force)
        {
            if (force || IsCheckNeeded())
            {
                SaveDataManager.SetBool(BucketCore.SLOW_DEVICE, Time.deltaTime > SLOW_FRAME_TIME);
                SaveDataManager.SetBool(BucketCore.SLOW_DEVICE_CHECKED, true);
            }
        }
    }
}
