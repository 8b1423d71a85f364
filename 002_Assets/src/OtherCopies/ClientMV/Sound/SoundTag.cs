/*
 * Holds a list of sound entries for an object and plays them by SoundType at a lane. In Awake it
 * asks the SoundModule to load, under "UsedUrgently", any listed sound groups not yet present in
 * MasterAudio. ParticleLoop entries are set to loop and tracked in `variations` so StopLoop can
 * end them. OnDestroy calls StopLoop.
 */
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using Melvezo;
using UnityEngine;

namespace ClientMV.Sound
{
    public partial class SoundTag : MonoBehaviour
    {
        private void Awake()
        {
            // The module is fetched on every Awake, but it is used only when some group is
            // missing.
            SoundModule module = GameSystem.FindModule<SoundModule>();
            List<string> notLoadedSoundGroupList = new List<string>();
            foreach (SoundTagInfo tagInfo in this.SoundInfos)
            {
                if (!MasterAudio.SoundGroupExists(tagInfo.SoundGroupName))
                {
                    notLoadedSoundGroupList.Add(tagInfo.SoundGroupName);
                }
            }
            // The load request is skipped when every group already exists.
            if (notLoadedSoundGroupList.Count > 0)
            {
                module.LoadSoundGroups("UsedUrgently", notLoadedSoundGroupList.ToArray());
            }
        }

        /// <summary>
        /// Every entry whose type matches is played, not just the first one. The lane defaults to
        /// Center.
        /// </summary>
        public void PlaySoundGroup(SoundType type, MusicLane lane = MusicLane.Center)
        {
            foreach (SoundTagInfo info in this.SoundInfos)
            {
                if (info.SType == type)
                {
                    SoundModule module = GameSystem.FindModule<SoundModule>();
                    if (type == SoundType.ParticleLoop)
                    {
                        SoundGroupVariation variation = module.PlaySoundByLane(info.SoundGroupName, lane, info.Delay).ActingVariation;
                        // Looping is forced on the variation's AudioSource, so the sound continues
                        // until StopLoop stops it.
                        variation.VarAudio.loop = true;
                        this.variations.Add(variation);
                    }
                    else
                    {
                        module.PlaySoundByLaneAndForget(info.SoundGroupName, lane, info.Delay);
                    }
                }
            }
        }

        public void StopLoop()
        {
            foreach (SoundGroupVariation loop in this.variations)
            {
                // The null check catches variations destroyed since they were played. Only those
                // still playing are stopped.
                if (!(loop == null) && loop.IsPlaying)
                {
                    loop.Stop(false, false);
                }
            }
            // The list is replaced so already stopped variations are not handled again.
            this.variations = new List<SoundGroupVariation>();
        }

        private void OnDestroy()
        {
            this.StopLoop();
        }
    }
}
