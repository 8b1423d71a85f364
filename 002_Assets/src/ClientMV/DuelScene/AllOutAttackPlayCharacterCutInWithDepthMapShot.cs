/*
 * Builds a character cut-in that uses a depth-map texture when the character has one. Without the
 * texture, the constructor merges the plain character cut-in shot and returns. With it, the
 * constructor waits into the leader hit, schedules a depth-map cut-in message and extends the shot
 * by the parameter's total. The parameter class repeats the plain cut-in parameter's logic but
 * reads the depth-map keys for timeline length, slow motion and bubble delays.
 */
using EvtaRel;
using static ClientMV.Data.DB;
using ClientMV.Presentation;
using IxmeZa;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class AllOutAttackPlayCharacterCutInWithDepthMapShot : PresentationShotBase
    {
        public AllOutAttackPlayCharacterCutInWithDepthMapShot(bool isMyLeaders, string characterName)
        {
            // A character without the texture takes the plain cut-in path, so nothing below runs
            // for it.
            if (!HasDepthMap(characterName))
            {
                duration += Merge(new AllOutAttackPlayCharacterCutInShot(isMyLeaders, characterName), duration);
                return;
            }

            var param = new AllOutAttackCharacterCutInWithDepthMapParameter(characterName, isMyLeaders);

            var hitTime = 0.3f;
            // Same lead-in as the plain cut-in: half of 0.3 plus the leader hit duration, e.g. 0.4
            // for a 0.5 hit.
            duration += (hitTime + LeaderHitDuration()) * 0.5f;

            messages.Add(duration, new AllOutAttackCharacterCutInWithDepthMapMessage { Parameter = param, IsMyLeaders = isMyLeaders });
            duration += param.TotalDuration;
        }

        private float LeaderHitDuration()
        {
            return PresentationDataRepository.Data.Leader.LeaderHitDuration;
        }

        private bool HasDepthMap(string characterName)
        {
            // The path is built from the character name, which must match its card data folder for
            // the texture to be found.
            var depthMap = BundleResources.Load<Texture2D>("CardData/" + characterName + "/depthmap");
            return depthMap != null;
        }
    }

    public class AllOutAttackCharacterCutInWithDepthMapParameter
    {
        private bool isMyLeaders;
        private float timelineDuration;
        private AllOutAttackSequenceDataGetter sequenceDataGetter = new AllOutAttackSequenceDataGetter();

        /// <summary>
        /// The shot calls this constructor, so its depth-map cut-in has no voice and takes its
        /// sentence from localization.
        /// </summary>
        public AllOutAttackCharacterCutInWithDepthMapParameter(string characterName, bool isMyLeaders)
        {
            CharacterName = characterName;
            this.isMyLeaders = isMyLeaders;

            VoiceSpeech = new AllOutAttackCharacterVoiceSpeech(characterName);
            UseVoice = false;

            Initialize();
        }

        /// <summary>
        /// A null voice speech ends in the same state as the two-argument constructor.
        /// </summary>
        public AllOutAttackCharacterCutInWithDepthMapParameter(string characterName, bool isMyLeaders, AllOutAttackCharacterVoiceSpeech voiceSpeech)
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
        /// FinishSentence and DurationPerCharacter must be set first, because SpeechDuration reads
        /// both and is called for the close time and for the bubble total.
        /// </summary>
        private void Initialize()
        {
            timelineDuration = sequenceDataGetter.GetDuration(AllOutAttackSequencePrefabType.CharacterCutInWithDepthMap, isMyLeaders);
            FinishSentence = !UseVoice ? GetTranslatedCharacterFinishSentence() : VoiceSpeech.SpeechContents;
            // This per-character key is shared with the plain cut-in: 30 characters at 0.02 take
            // 0.6 seconds.
            DurationPerCharacter = sequenceDataGetter.GetExtraKey(AllOutAttackExtraKeyType.CharacterCutInDurationPerCharacter, isMyLeaders).GetFloat(0.02f);
            ShowSpeechBubbleTime = DelayBeforeSpeech();
            // With a 1.0 pre-delay, 0.6 of speech and a 0.1 post-delay, the bubble shows at 1.0
            // and closes at 1.7.
            CloseSpeechBubbleTime = ShowSpeechBubbleTime + SpeechDuration() + DelayAfterSpeech();

            // Unlike the bubble's show time, the length given to the calculator covers only
            // speech, post delay and bubble scaling, not the pre-speech delay.
            var calculator = new SlomoTimeCalculator
                (
                    slomoStartTime: sequenceDataGetter.GetExtraKey(AllOutAttackExtraKeyType.CharacterCutInWithDepthMapSlomoStartTime, isMyLeaders).GetFloat(1.10f),
                    slomoEndTime: sequenceDataGetter.GetExtraKey(AllOutAttackExtraKeyType.CharacterCutInWithDepthMapSlomoEndTime, isMyLeaders).GetFloat(1.81f),
                    totalDuration: SpeechBubbleTotalDuration()
                );
            SlomoParameter = new AllOutAttackSlomoParameter
            {
                SlomoStartTime = calculator.SlomoStartTime,
                SlomoEndTime = calculator.ScaledSlomoEndTime,
                SlomoTimeScale = calculator.SlomoTimeScale,
                TotalDuration = calculator.Calculate(timelineDuration),
            };
            TotalDuration = SlomoParameter.TotalDuration;
        }

        private float SpeechDuration()
        {
            if (UseVoice)
            {
                // When a voice is used, the longer of text time and voice time wins.
                return UnityEngine.Mathf.Max(FinishSentence.Length * DurationPerCharacter, VoiceSpeech.SpeechDuration);
            }
            else
            {
                return FinishSentence.Length * DurationPerCharacter;
            }
        }

        private float SpeechBubbleTotalDuration()
        {
            // For example, 0.6 of speech, a 0.1 post delay and a 0.2 scale time give 0.9.
            return SpeechDuration() + DelayAfterSpeech() + CutsceneDataRepository.PresentationData.SpeechBubbleScaleDuration;
        }

        private float DelayBeforeSpeech()
        {
            return sequenceDataGetter.GetExtraKey(AllOutAttackExtraKeyType.DelayBeforeShowCharacterCutInWithDepthMapSpeechBubble, isMyLeaders).GetFloat(1.0f);
        }

        private float DelayAfterSpeech()
        {
            return sequenceDataGetter.GetExtraKey(AllOutAttackExtraKeyType.DelayAfterCharacterCutInWithDepthMapSpeechBubble, isMyLeaders).GetFloat(0.1f);
        }

        private string GetTranslatedCharacterFinishSentence()
        {
            var cardData = CardDataRepository.GetCardData(CharacterName);

            var translatedFinishSentence = default(string);
            if (cardData != null)
            {
                translatedFinishSentence = LocalizationDataRepository.TranslateText(cardData.finishWordKey);
            }

            // Null card data or a null translation both give an empty string and thus zero speech
            // time.
            translatedFinishSentence = translatedFinishSentence ?? string.Empty;

            return translatedFinishSentence;
        }
    }
}
