/*
 * Triggers device vibration and haptics through the NiceVibrations manager, gated per
 * VibrationConfig category by on/off flags persisted in PlayerPrefs. Registration loads the flags
 * into a static array and initializes iOS haptics, and unregistering releases them. Vibration is
 * requested through the static methods or by dispatching VibrateDeviceMsg, whose HasCustom flag
 * selects the Android-custom overload.
 */
using Melvezo;
using MoreMountains.NiceVibrations;
using UnityEngine;

namespace ClientMV.Presentation
{
    public class VibrateDeviceMsg : PresentationMessageBase
    {
        public HapticTypes Haptic;
        public bool HasCustom;
        public CustomAndroidVibration CustomVibration;
        public VibrationModule.VibrationConfig VibrationConfig = VibrationModule.VibrationConfig.Etc;
    }

    public class VibrationModule : Module
    {
        public enum VibrationConfig
        {
            Duel,
            Etc
        }

        private const string CONFIG_PREFIX = "Vibrate_";
        /// <summary>
        /// One slot per enum member, indexed by the enum's integer value, so members must stay
        /// numbered 0, 1, … in order. Slots default to false, so any VibrateDevice call before Init
        /// has run is silently ignored.
        /// </summary>
        private static bool[] vibrationEnabled = new bool[System.Enum.GetNames(typeof(VibrationConfig)).Length];

        public override void OnRegistered()
        {
            base.OnRegistered();
            Init();
        }

        public override void OnUnregistering()
        {
            base.OnUnregistering();
            if (MMVibrationManager.iOS())
            {
                MMVibrationManager.iOSReleaseHaptics();
            }
        }

        public static void VibrateDevice(HapticTypes haptic, VibrationConfig config = VibrationConfig.Etc)
        {
            if (!vibrationEnabled[(int)config])
            {
                return;
            }

            UnityEngine.Debug.LogFormat("Vibrating type {0}", haptic.ToString());
            MMVibrationManager.Haptic(haptic);
        }

        public static void VibrateDevice(CustomAndroidVibration android, HapticTypes ios, VibrationConfig config = VibrationConfig.Etc)
        {
            if (!vibrationEnabled[(int)config])
            {
                return;
            }

            // On Android the custom path is taken. On iOS the haptic type goes through the plain
            // overload with the same config, which rechecks the flag. On other platforms nothing
            // vibrates.
            if (MMVibrationManager.Android())
            {
                VibrateAndroidCustom(CustomAndroidVibration.Default);
            }
            else if (MMVibrationManager.iOS())
            {
                VibrateDevice(ios, config);
            }
        }

        static void VibrateAndroidCustom(CustomAndroidVibration customVibration)
        {
            UnityEngine.Debug.LogFormat("Vibrating type {0}", customVibration.ToString());
            if (!MMVibrationManager.Android())
            {
                Handheld.Vibrate();
                return;
            }

            // Only Default produces a vibration; any other value reaching here does nothing.
            switch (customVibration)
            {
                case CustomAndroidVibration.Default:
                    Handheld.Vibrate();
                    break;
            }
        }

        void Init()
        {
            if (MMVibrationManager.iOS())
            {
                MMVibrationManager.iOSInitializeHaptics();
            }

            foreach (VibrationConfig config in System.Enum.GetValues(typeof(VibrationConfig)))
            {
                vibrationEnabled[(int)config] = IsEnabled(config);
            }
        }

        [Handler]
        void OnHandle(VibrateDeviceMsg msg)
        {
            if (msg.HasCustom)
            {
                VibrateDevice(msg.CustomVibration, msg.Haptic, msg.VibrationConfig);
            }
            else
            {
                VibrateDevice(msg.Haptic, msg.VibrationConfig);
            }
        }

        public static bool IsEnabled(VibrationConfig config)
        {
            var key = $"{CONFIG_PREFIX}{config.ToString()}";
            // A missing key reads as 1, so each category is on until first toggled; for example,
            // an absent "Vibrate_Duel" means Duel vibration is enabled.
            return PlayerPrefs.GetInt(key, 1) == 1;
        }

        public static void ToggleVibration(VibrationConfig config, bool isOn)
        {
            vibrationEnabled[(int)config] = isOn;

            var key = $"{CONFIG_PREFIX}{config.ToString()}";
            // Off is stored as -1, and IsEnabled treats any value other than 1 as off.
            PlayerPrefs.SetInt(key, isOn ? 1 : -1);
            PlayerPrefs.Save();
            UnityEngine.Debug.LogFormat("Vibration option {0} saved as {1}", config.ToString(), isOn);
        }
    }
}
