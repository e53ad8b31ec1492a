// Stand-in for the device's haptic engine (the native vibration plug-in): the device supports
// haptics and every trigger is recorded.
using System.Collections.Generic;

namespace Services
{
    public static class Haptics
    {
        public enum Type
        {
            Selection,
            MediumImpact,
        }

        public static readonly List<Type> Triggered = new List<Type>();

        public static bool IsSupported()
        {
            return true;
        }

        public static void Trigger(Type type)
        {
            Triggered.Add(type);
        }
    }
}
