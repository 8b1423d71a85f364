/*
 * Carries the hit effect name plus final-attack and mute flags for a leader hit.
 */
namespace ClientMV.Presentation
{
    public class HitLeaderMessage : PlayerMessageBase
    {
        public string HitEffect;
        public bool FinalAttack;
        public bool MuteSound;
    }
}
