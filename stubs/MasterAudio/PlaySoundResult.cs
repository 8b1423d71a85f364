// Stands in for Master Audio (DarkTonic.MasterAudio.PlaySoundResult): whether a sound played, and which variation.
namespace DarkTonic.MasterAudio
{
    public class PlaySoundResult
    {
        public bool SoundPlayed;
        public SoundGroupVariation ActingVariation;
    }
}
