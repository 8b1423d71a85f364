/*
 * Supplies the timing values for the all-out-attack character cut-in sequence, for one side chosen
 * at construction. Every property asks the shared AllOutAttackSequenceDataGetter again on each
 * read, so nothing is cached and changed data shows up on the next read. Each value comes either
 * from the CharacterCutIn sequence prefab or from a named extra key, with a fixed literal handed
 * to GetFloat as the default.
 */
using UnityEngine;

namespace ClientMV.DuelScene
{
    internal class AllOutAttackCharacterCutInTiming : IAllOutAttackCharacterCutInTiming
    {
        /// <summary>
        /// Passed to every lookup, so one instance serves one side only; the other side needs its
        /// own instance.
        /// </summary>
        private bool isMyLeaders;
        private AllOutAttackSequenceDataGetter sequenceDataGetter = new AllOutAttackSequenceDataGetter();

        public AllOutAttackCharacterCutInTiming(bool isMyLeaders)
        {
            this.isMyLeaders = isMyLeaders;
        }
        
        public float TimelineDuration
        {
            // Read from the sequence prefab itself rather than an extra key, so no local default
            // applies here.
            get { return sequenceDataGetter.GetDuration(AllOutAttackSequencePrefabType.CharacterCutIn, isMyLeaders); }
        }
        
        public float DurationPerCharacter
        {
            get
            {
                var extra = sequenceDataGetter.GetExtraKey(AllOutAttackExtraKeyType.CharacterCutInDurationPerCharacter, isMyLeaders);
                return extra.GetFloat(0.02f);
            }
        }
        
        public float DelayBeforeSpeech
        {
            get
            {
                var extra = sequenceDataGetter.GetExtraKey(AllOutAttackExtraKeyType.DelayBeforeShowCharacterCutInSpeechBubble, isMyLeaders);
                return extra.GetFloat(1.0f);
            }
        }
        
        public float DelayAfterSpeech
        {
            get
            {
                var extra = sequenceDataGetter.GetExtraKey(AllOutAttackExtraKeyType.DelayAfterCharacterCutInSpeechBubbleClosed, isMyLeaders);
                return extra.GetFloat(0.1f);
            }
        }
        
        public float SlomoStartTime
        {
            get
            {
                var extra = sequenceDataGetter.GetExtraKey(AllOutAttackExtraKeyType.CharacterCutInSlomoStartTime, isMyLeaders);
                // With both defaults the slow-motion window runs from 1.1 to 1.81 seconds, 0.71
                // seconds long.
                return extra.GetFloat(1.1f);
            }
        }
        
        public float SlomoEndTime
        {
            get
            {
                var extra = sequenceDataGetter.GetExtraKey(AllOutAttackExtraKeyType.CharacterCutInSlomoEndTime, isMyLeaders);
                return extra.GetFloat(1.81f);
            }
        }
    }
}
