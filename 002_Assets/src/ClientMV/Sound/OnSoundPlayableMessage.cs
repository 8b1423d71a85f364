/*
 * Message carrying one sound group's name, delay, lane and type; the lane defaults to Center.
 */
using Melvezo;
using UnityEngine;

namespace ClientMV.Sound
{
    public class OnSoundPlayableMessage : MessageBase
    {
        public string SoundGroupName;
        public float Delay;
        public MusicLane Lane = MusicLane.Center;
        public SoundType SType;
    }
}
