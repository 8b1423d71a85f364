/*
 * Builds a character cut-in shot and works out the timing it needs. The shot waits part way into
 * the leader hit, schedules one cut-in message carrying a parameter object, then extends itself by
 * that object's total duration. The parameter picks the finish sentence from localization or from
 * a supplied voice speech. It derives speech-bubble open and close times from per-side sequence
 * data and passes the bubble time to a slow-motion calculator that yields the total.
 */
using EvtaRel;
using static ClientMV.Data.DB;
using ClientMV.Presentation;
using IxmeZa;

namespace ClientMV.DuelScene
{
    public class AllOutAttackPlayCharacterCutInShot : PresentationShotBase
    {
        private AllOutAttackCharacterCutInParameter param;
        private bool isMyLeaders;

        public AllOutAttackPlayCharacterCutInShot(bool isMyLeaders, string characterName)
        {
            param = new AllOutAttackCharacterCutInParameter(characterName, isMyLeaders);
            this.isMyLeaders = isMyLeaders;
            
            Initialize();
        }

        public AllOutAttackPlayCharacterCutInShot(bool isMyLeaders, string characterName, AllOutAttackCharacterVoiceSpeech voiceSpeech)
        {
            // A null voice speech yields the silent parameter, the same as the two-argument
            // constructor.
            param = voiceSpeech != null ? new AllOutAttackCharacterCutInParameter(characterName, isMyLeaders, voiceSpeech) : new AllOutAttackCharacterCutInParameter(characterName,isMyLeaders);
            this.isMyLeaders = isMyLeaders;

            Initialize();
        }
        private void Initialize()
        {
            var hitTime = 0.3f;
            // Waits half of 0.3 plus the leader hit duration; with a hit duration of 0.5 the
            // message fires at 0.4.
            duration += (hitTime + LeaderHitDuration()) * 0.5f;

            messages.Add(duration, new AllOutAttackCharacterCutInMessage { Parameter = param, IsMyLeaders = isMyLeaders });
            duration += param.TotalDuration;
        }

        private float LeaderHitDuration()
        {
            return PresentationDataRepository.Data.Leader.LeaderHitDuration;
        }
    }

    public class AllOutAttackCharacterCutInParameter
    {
        private bool isMyLeaders;
        private float timelineDuration;
        private AllOutAttackSequenceDataGetter sequenceDataGetter = new AllOutAttackSequenceDataGetter();

        /// <summary>
        /// Silent variant: a voice speech is still built from the name, but UseVoice stays false,
        /// so the sentence comes from localization.
        /// </summary>
        public AllOutAttackCharacterCutInParameter(string characterName, bool isMyLeaders)
        {
            CharacterName = characterName;
            this.isMyLeaders = isMyLeaders;

            VoiceSpeech = new AllOutAttackCharacterVoiceSpeech(characterName);
            UseVoice = false;

            Initialize();
        }

        public AllOutAttackCharacterCutInParameter(string characterName, bool isMyLeaders, AllOutAttackCharacterVoiceSpeech voiceSpeech)
        {
            CharacterName = characterName;
            this.isMyLeaders = isMyLeaders;

            if (voiceSpeech != null)
            {
                VoiceSpeech = voiceSpeech;
                UseVoice = true;
            }
            else
            {
                VoiceSpeech = new AllOutAttackCharacterVoiceSpeech(characterName);
                UseVoice = false;
            }
                
            Initialize();
        }

        public string CharacterName { get; private set; }
        public string FinishSentence { get; private set; }

        public float DurationPerCharacter { get; private set; }
        public float ShowSpeechBubbleTime { get; private set; }
        public float CloseSpeechBubbleTime { get; private set; }

        public AllOutAttackSlomoParameter SlomoParameter { get; private set; }
        public float TotalDuration { get; private set; }

        public bool UseVoice { get; private set; }
        public AllOutAttackCharacterVoiceSpeech VoiceSpeech { get; private set; }

        /// <summary>
        /// Order matters: FinishSentence and DurationPerCharacter are set before the bubble times
        /// because SpeechDuration reads both.
        /// </summary>
        private void Initialize()
        {
            timelineDuration = sequenceDataGetter.GetDuration(AllOutAttackSequencePrefabType.CharacterCutIn, isMyLeaders);
            FinishSentence = !UseVoice ? GetTranslatedCharacterFinishSentence() : VoiceSpeech.SpeechContents;
            // With the 0.02 value, a 50-character sentence takes 1.0 second of speech.
            DurationPerCharacter = sequenceDataGetter.GetExtraKey(AllOutAttackExtraKeyType.CharacterCutInDurationPerCharacter, isMyLeaders).GetFloat(0.02f);
            ShowSpeechBubbleTime = DelayBeforeSpeech();
            // With a 1.0 pre-delay, 1.0 of speech and a 0.1 post-delay, the bubble shows at 1.0
            // and closes at 2.1.
            CloseSpeechBubbleTime = ShowSpeechBubbleTime + SpeechDuration() + DelayAfterSpeech();

            var calculator = new SlomoTimeCalculator
                (
                    slomoStartTime: sequenceDataGetter.GetExtraKey(AllOutAttackExtraKeyType.CharacterCutInSlomoStartTime, isMyLeaders).GetFloat(1.10f),
                    slomoEndTime: sequenceDataGetter.GetExtraKey(AllOutAttackExtraKeyType.CharacterCutInSlomoEndTime, isMyLeaders).GetFloat(1.81f),
                    totalDuration: SpeechBubbleTotalDuration()
                );
            // The slow-motion start is taken from the calculator unchanged, while the end is its
            // scaled value.
            SlomoParameter = new AllOutAttackSlomoParameter
            {
                SlomoStartTime = calculator.SlomoStartTime,
                SlomoEndTime = calculator.ScaledSlomoEndTime,
                SlomoTimeScale = calculator.SlomoTimeScale,
                TotalDuration = calculator.Calculate(timelineDuration),
            };
            // This total is what the cut-in shot adds to its length.
            TotalDuration = SlomoParameter.TotalDuration;
        }    

        private float SpeechDuration()
        {
            if (UseVoice)
            {
                UnityEngine.Debug.Log("characterSpeech.SpeechDuration : " + VoiceSpeech.SpeechDuration);
                // Speech lasts as long as the longer of the text and the voice: 40 characters at
                // 0.02 give 0.8, so a voice duration of 1.5 wins.
                return UnityEngine.Mathf.Max(FinishSentence.Length * DurationPerCharacter, VoiceSpeech.SpeechDuration);
            }
            else
            {
                return FinishSentence.Length * DurationPerCharacter;
            }   
        }

        private float SpeechBubbleTotalDuration()
        {
            // Adds speech time, post delay and bubble scale time; the pre-speech delay is not part
            // of this total.
            return SpeechDuration() + DelayAfterSpeech() + CutsceneDataRepository.PresentationData.SpeechBubbleScaleDuration;
        }

        private float DelayBeforeSpeech()
        {
            return sequenceDataGetter.GetExtraKey(AllOutAttackExtraKeyType.DelayBeforeShowCharacterCutInSpeechBubble, isMyLeaders).GetFloat(1.0f);
        }

        private float DelayAfterSpeech()
        {
            return sequenceDataGetter.GetExtraKey(AllOutAttackExtraKeyType.DelayAfterCharacterCutInSpeechBubbleClosed, isMyLeaders).GetFloat(0.1f);
        }

        /// <summary>
        /// Missing card data or a null translation both end as an empty string, so the speech time
        /// is zero instead of failing on Length.
        /// </summary>
        private string GetTranslatedCharacterFinishSentence()
        {
            var cardData = CardDataRepository.GetCardData(CharacterName);

            var translatedFinishSentence = default(string);
            if (cardData != null)
            {
                translatedFinishSentence = LocalizationDataRepository.TranslateText(cardData.finishWordKey);
            }

            translatedFinishSentence = translatedFinishSentence ?? string.Empty;

            return translatedFinishSentence;
        }
    }
}
