// Stands in for Master Audio (DarkTonic.MasterAudio.SoundGroupVariation): one playable sound of a group, on its AudioSource.
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class SoundGroupVariation : MonoBehaviour
    {
        public int weight = 1;

        AudioSource audioSource;

        public AudioSource VarAudio => audioSource != null ? audioSource : (audioSource = GetComponent<AudioSource>());

        public AudioSource Source => VarAudio;

        public bool IsPlaying { get; private set; }

        internal void Play()
        {
            IsPlaying = true;
            if (VarAudio != null) VarAudio.Play();
        }

        public void Stop(bool stopEndDetection = false, bool skipLinked = false)
        {
            // This stub ignores both arguments, unlike Master Audio.
            IsPlaying = false;
            if (VarAudio != null) VarAudio.Stop();
        }
    }
}
