// Stands in for Nice Vibrations (MoreMountains.NiceVibrations.MMVibrationManager): the platform checks and haptic calls.
// The stand-in's player has no vibration motor: a haptic is only remembered as the last one asked for.
using UnityEngine;

namespace MoreMountains.NiceVibrations
{
    public static class MMVibrationManager
    {
        static bool iOSHapticsInitialized;

        public static HapticTypes LastHaptic { get; private set; } = HapticTypes.None;

        public static bool Android()
        {
            return Application.platform == RuntimePlatform.Android;
        }

        public static bool iOS()
        {
            return Application.platform == RuntimePlatform.IPhonePlayer;
        }

        public static void iOSInitializeHaptics()
        {
            if (iOS()) iOSHapticsInitialized = true;
        }

        public static void iOSReleaseHaptics()
        {
            iOSHapticsInitialized = false;
        }

        public static void Haptic(HapticTypes type)
        {
            if (Android() || (iOS() && iOSHapticsInitialized)) LastHaptic = type;
        }
    }
}
