/*
 * Serializable entry pairing a sound type and group name with a play delay.
 */
using UnityEngine;

namespace ClientMV.Sound
{
    [System.Serializable]
    public class SoundTagInfo
    {
        public SoundType SType;
        public string SoundGroupName;
        public float Delay;
    }
}
