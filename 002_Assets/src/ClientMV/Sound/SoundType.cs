/*
 * Sound sources: particle, looping particle, timeline and timeline playlist.
 */
using UnityEngine;

namespace ClientMV.Sound
{
    public enum SoundType
    {
        Particle,
        ParticleLoop,
        Timeline,
        TimelinePlaylist,
    }
}
