/*
 * Looks up a leader's voice script line and its playback length once, at construction. It keeps
 * both, along with the sound index the lookup chose, for the all-out attack leader presentation.
 */
using IxmeZa;
using Melvezo;
using EvtaRel.Duel;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// 올아웃 어택 스킬의 리더비하인드에 적용되는 연출 중 대사 텍스트, 대사표시시간, 준비 유무 를 담고 있는 클래스
    /// </summary>
    public class AllOutAttackLeaderSpeech
    {
        int soundIndex = 0;
        bool isMyLeaders = false;
        DuelType duelType;

        public float SpeechDuration { get; private set; }
        public string CharacterName { get; private set; }
        public string SpeechContents { get; private set; }
        public VoiceHelper.VoiceType VoiceType { get; private set; }
        public int SoundIndex { get { return this.soundIndex; } }

        /// <summary>
        /// This constructor skips Initialize, so SpeechContents stays null, SpeechDuration 0 and
        /// SoundIndex 0.
        /// </summary>
        public AllOutAttackLeaderSpeech(string characterName)
        {
            this.CharacterName = characterName;
        }

        public AllOutAttackLeaderSpeech(string characterName, bool isMyLeaders, VoiceHelper.VoiceType voiceType, DuelType duelType)
        {
            this.CharacterName = characterName;
            this.isMyLeaders = isMyLeaders;
            this.VoiceType = voiceType;
            this.duelType = duelType;
            this.Initialize();
        }

        private void Initialize()
        {
            // Reset to -1 before the ref call, so a lookup that picks no index leaves it negative
            // and the duration below falls back to 0.
            this.soundIndex = -1;
            this.SpeechContents = VoiceHelper.GetVoiceScript(this.CharacterName, isMyLeaders, this.VoiceType, duelType, ref this.soundIndex);
            // A negative index means no clip was chosen, so the duration is 0 and no length is
            // queried. For example, index 2 queries the length of clip 2.
            this.SpeechDuration = this.soundIndex >= 0 ? VoiceHelper.GetVoiceLength(this.CharacterName, this.VoiceType, this.soundIndex) : 0f;
        }

        /// <summary>
        /// 재생하고자 하는 스킬에 대한 리더비하인드 연출이 존재하는지를 리턴합니다.
        /// </summary>
        public bool HasSpeech()
        {
            // Only the script text is checked; the sound index plays no part.
            return !this.SpeechContents.IsNullOrEmpty();
        }
    }
}
