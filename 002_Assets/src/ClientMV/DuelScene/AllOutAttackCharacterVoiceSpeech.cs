using EvtaRel;
using EvtaRel.Duel;
using Melvezo;
using IxmeZa;
using UnityEngine;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// 올아웃 어택 시퀀스 동안 캐릭터가 출력할 보이스, 스피치, 춥력시간을 표현하는 값형식 클래스.
    /// </summary>
    public class AllOutAttackCharacterVoiceSpeech
    {
        /// <summary>
        /// 말이 출력되어야 하는 시간
        /// </summary>
        public float SpeechDuration { get; private set; }

        /// <summary>
        /// 캐릭터 이름 필드
        /// </summary>
        public string CharacterName { get; private set; }

        /// <summary>
        /// 연설의 내용 (대사)
        /// </summary>
        public string SpeechContents { get; private set; }

        /// <summary>
        /// 보이스의 타입
        /// </summary>
        public VoiceHelper.VoiceType VoiceType { get; private set; }

        /// <summary>
        /// 연출에 사용한 보이스 사운드 인덱스
        /// </summary>
        public int SoundIndex
        {
            get { return soundIndex; }
        }

        /// <summary>
        /// -1 means no voice: PlayVoice skips it and SpeechDuration stays 0.
        /// </summary>
        int soundIndex = -1;
        bool isMyLeaders;
        DuelType duelType;

        /// <summary>
        /// No voice is looked up here, so SoundIndex stays -1, SpeechContents stays null and
        /// HasSpeech returns false.
        /// </summary>
        public AllOutAttackCharacterVoiceSpeech(string characterName)
        {
            this.CharacterName = characterName;
        }

        public AllOutAttackCharacterVoiceSpeech(string characterName, bool isMyLeaders, VoiceHelper.VoiceType voiceType, DuelType duelType)
        {
            this.CharacterName = characterName;
            this.isMyLeaders = isMyLeaders;
            VoiceType = voiceType;
            this.duelType = duelType;

            InitializeWithRandomVoice();
        }

        /// <summary>
        /// duelType is left at its default here. The exact-voice path does not use it.
        /// </summary>
        public AllOutAttackCharacterVoiceSpeech(string characterName, bool isMyLeaders, VoiceHelper.VoiceType voiceType, int soundIndex)
        {
            this.CharacterName = characterName;
            this.isMyLeaders = isMyLeaders;
            VoiceType = voiceType;

            InitializeWithExactVoice(soundIndex);
        }

        /// <summary>
        /// 임의의 보이스 재생
        /// </summary>
        void InitializeWithRandomVoice()
        {
            // Reset before the lookup, because GetVoiceScript reports the chosen index through
            // ref.
            soundIndex = -1;
            SpeechContents = VoiceHelper.GetVoiceScript(CharacterName, isMyLeaders, VoiceType, duelType, ref soundIndex);
            // For example, index 3 gives the length of voice 3, and -1 gives 0 without calling
            // GetVoiceLength.
            SpeechDuration = soundIndex >= 0 ? VoiceHelper.GetVoiceLength(CharacterName, VoiceType, soundIndex) : 0;
        }

        /// <summary>
        /// 정확한 보이스 재생
        /// </summary>
        /// <param name="soundIndexParam">필요 사운드 인덱스</param>
        void InitializeWithExactVoice(int soundIndexParam)
        {
            // The index is stored as given. A negative value still reaches GetExactVoiceScript,
            // but the duration is 0 and PlayVoice does nothing.
            soundIndex = soundIndexParam;
            SpeechContents = VoiceHelper.GetExactVoiceScript(CharacterName, VoiceType, soundIndex);
            SpeechDuration = soundIndex >= 0 ? VoiceHelper.GetVoiceLength(CharacterName, VoiceType, soundIndex) : 0;
        }

        /// <summary>
        /// 보여줄 대사가 있는지?
        /// </summary>
        /// <returns></returns>
        public bool HasSpeech()
        {
            return !StringExtMethod.IsNullOrEmpty(SpeechContents);
        }

        /// <summary>
        /// 보이스가 있다면 재생
        /// </summary>
        public void PlayVoice()
        {
            // Playback depends only on the index; having speech text alone does not play anything.
            if (soundIndex > -1)
            {
                VoiceHelper.PlayVoiceAnywhere(CharacterName, VoiceType, soundIndex, 0f);
                Debug.Log("Voice Played : " + CharacterName + " - " + SpeechContents);
            }
        }
    }
}
