/*
 * Component that plays the sound groups listed on it and keeps track of looping ones. Awake asks
 * the sound module to load any listed group that MasterAudio does not already have. PlaySoundGroup
 * plays every entry of a given type on a lane and keeps the variation of each ParticleLoop entry
 * with looping turned on. StopLoop, which also runs from OnDestroy, stops those kept variations
 * and forgets them.
 */
using DarkTonic.MasterAudio;
using Melvezo;
using System.Collections.Generic;
using UnityEngine;

namespace ClientMV.Sound
{
    public class SoundTag : MonoBehaviour
    {
        private List<SoundGroupVariation> variations = new List<SoundGroupVariation>();

        public List<SoundTagInfo> SoundInfos = new List<SoundTagInfo>();

        private void Awake()
        {
            var module = GameSystem.FindModule<SoundModule>();

            var groups = new List<string>();

            foreach (var soundTag in SoundInfos)
            {
                if (MasterAudio.SoundGroupExists(soundTag.SoundGroupName))
                    continue;

                groups.Add(soundTag.SoundGroupName);
            }

            // Skips the load request when every listed group already exists, which includes an
            // empty list.
            if (groups.Count > 0)
                module.LoadSoundGroups("UsedUrgently", groups.ToArray());
        }

        public void PlaySoundGroup(SoundType type, MusicLane lane = MusicLane.Center)
        {
            foreach (var sound in SoundInfos)
            {
                if (sound.SType != type)
                    continue;

                var module = GameSystem.FindModule<SoundModule>();

                // ParticleLoop variations are kept so StopLoop can end them; other types are
                // played and left to finish on their own.
                if (type == SoundType.ParticleLoop)
                {
                    var variation = module.PlaySoundByLane(sound.SoundGroupName, lane, sound.Delay).ActingVariation;
                    variation.VarAudio.loop = true;
                    variations.Add(variation);
                }
                else
                {
                    module.PlaySoundByLaneAndForget(sound.SoundGroupName, lane, sound.Delay);
                }
            }
        }

        public void StopLoop()
        {
            foreach (var variation in variations)
            {
                // Skips entries that have become null since they were stored.
                if (variation == null)
                    continue;

                if (variation.IsPlaying)
                    variation.Stop();
            }

            // The list is replaced after stopping, so a later StopLoop or OnDestroy does not touch
            // these variations again.
            variations = new List<SoundGroupVariation>();
        }

        private void OnDestroy()
        {
            StopLoop();
        }
    }
}
