/*
 * Supplies the timing values for the depth-map variant of the all-out-attack character cut-in, for
 * one side chosen at construction. It mirrors the plain cut-in timing class but reads its duration
 * from the CharacterCutInWithDepthMap prefab and its speech and slow-motion values from depth-map
 * keys. Values are fetched again on every read, with a literal passed to GetFloat as the default.
 */
using UnityEngine;

namespace ClientMV.DuelScene
{
    internal class AllOutAttackCharacterCutInWithDepthMapTiming : IAllOutAttackCharacterCutInTiming
    {
        /// <summary>
        /// Selects which side's sequence data every lookup reads.
        /// </summary>
        private bool isMyLeaders;
        private AllOutAttackSequenceDataGetter sequenceDataGetter = new AllOutAttackSequenceDataGetter();
        
        public AllOutAttackCharacterCutInWithDepthMapTiming(bool isMyLeaders)
        {
            this.isMyLeaders = isMyLeaders;
        }
        
        public float TimelineDuration
        {
            get { return sequenceDataGetter.GetDuration(AllOutAttackSequencePrefabType.CharacterCutInWithDepthMap, isMyLeaders); }
        }
        
        public float DurationPerCharacter
        {
            get
            {
                // Shares the per-character key with the plain cut-in, so changing that key affects
                // both variants.
                var extra = sequenceDataGetter.GetExtraKey(AllOutAttackExtraKeyType.CharacterCutInDurationPerCharacter, isMyLeaders);
                return extra.GetFloat(0.02f);
            }
        }
        
        public float DelayBeforeSpeech
        {
            get
            {
                var extra = sequenceDataGetter.GetExtraKey(AllOutAttackExtraKeyType.DelayBeforeShowCharacterCutInWithDepthMapSpeechBubble, isMyLeaders);
                return extra.GetFloat(1.0f);
            }
        }
        
        public float DelayAfterSpeech
        {
            get
            {
                var extra = sequenceDataGetter.GetExtraKey(AllOutAttackExtraKeyType.DelayAfterCharacterCutInWithDepthMapSpeechBubble, isMyLeaders);
                return extra.GetFloat(0.1f);
            }
        }
        
        public float SlomoStartTime
        {
            get
            {
                var extra = sequenceDataGetter.GetExtraKey(AllOutAttackExtraKeyType.CharacterCutInWithDepthMapSlomoStartTime, isMyLeaders);
                // Defaults match the plain cut-in: a window from 1.1 to 1.81 seconds.
                return extra.GetFloat(1.1f);
            }
        }
        
        public float SlomoEndTime
        {
            get
            {
                var extra = sequenceDataGetter.GetExtraKey(AllOutAttackExtraKeyType.CharacterCutInWithDepthMapSlomoEndTime, isMyLeaders);
                return extra.GetFloat(1.81f);
            }
        }
    }
}
