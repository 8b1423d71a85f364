/*
 * Holds a leader's name and voice speech for the all-out-attack leader focus, and turns the speech
 * length into a display duration. The four-argument constructor picks the voice by finishing state
 * and side; the one-argument constructor builds the speech from the name alone.
 */
using ClientMV.DuelScene;
using ClientMV.Presentation;
using EvtaRel;
using UnityEngine;

namespace ClientMV.DuelScene
{
	public class AllOutAttackLeaderFocusParameter
	{
        public float DurationPerLetter = 0.01f;

        public AllOutAttackLeaderFocusParameter(string leaderName)
        {
            LeaderName = leaderName;
            LeaderSpeech = new AllOutAttackCharacterVoiceSpeech(leaderName);
        }

        public AllOutAttackLeaderFocusParameter(string leaderName, bool isFinishingAttack,
                                                bool isMyLeaders, EvtaRel.Duel.DuelType duelType)
        {
            LeaderName = leaderName;
            // A finishing attack uses the END voice; any other attack uses SPECIALATTACK02.
            var voiceType = isFinishingAttack ? IxmeZa.VoiceHelper.VoiceType.END : IxmeZa.VoiceHelper.VoiceType.SPECIALATTACK02;
            LeaderSpeech = new AllOutAttackCharacterVoiceSpeech(leaderName, isMyLeaders, voiceType, duelType);
        }

        public string LeaderName
        {
            get;
            private set;
        }

        public AllOutAttackCharacterVoiceSpeech LeaderSpeech
        {
            get;
            private set;
        }

        /// <summary>
        /// Returns 0 when there is no speech, otherwise the speech length raised to at least 1.2,
        /// so a 0.8 speech gives 1.2 and a 2.5 speech gives 2.5.
        /// </summary>
        public float SpeechDuration
        {
            get
            {
                if(!LeaderSpeech.HasSpeech())
                    return 0.0f;

                return Mathf.Max(1.2f,
                    LeaderSpeech.SpeechDuration);
            }
        }
	}
}
