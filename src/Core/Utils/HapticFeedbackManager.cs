using Services;

namespace Core.Utils
{
    /// <summary>
    /// Haptic feedback on the device, with the player's on/off choice saved (on by default).
    /// </summary>
    public class HapticFeedbackManager : MonoSingleton<HapticFeedbackManager>
    {
        public class HapticFeedback
        {
            private Haptics.Type m_type;

            public HapticFeedback(Haptics.Type type)
            {
                m_type = type;
            }

            /// <summary>
            /// Does nothing while the player has haptics off, unless forced.
            /// </summary>
            public void Trigger(bool force = false)
            {
                if (force || Instance.HapticEnabled)
                {
                    Haptics.Trigger(m_type);
                }
            }
        }

        public static readonly HapticFeedback SELECTION_HAPTIC = new HapticFeedback(Haptics.Type.Selection);
        public static readonly HapticFeedback MEDIUM_IMPACT_HAPTIC = new HapticFeedback(Haptics.Type.MediumImpact);

        public bool HapticEnabled
        {
            get { return SaveDataManager.GetBool(BucketCore.HAPTIC_ENABLED, true); }
        }

        public void SetHapticEnable(bool enable)
        {
            SaveDataManager.SetBool(BucketCore.HAPTIC_ENABLED, enable);
        }

        public bool DeviceSupportsHaptic()
        {
            return Haptics.IsSupported();
        }
    }
}
