/*
 * Shows the attacking leader's speech bubble for an all-out attack and advances the timeline by a
 * fixed 0.3, so the following shots start while the bubble may still be showing.
 */
using ClientMV.Cutscene;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel;
using IxmeZa;
using UnityEngine;

namespace ClientMV.DuelScene
{
	public class AllOutAttackLeaderSpeechShot : PresentationShotBase
	{
		public AllOutAttackLeaderSpeechShot(bool isMyLeaders,
											string leaderName,
											bool isLeaderDead,
											DuelType duelType)
		{
			var voiceType = isLeaderDead
								? VoiceHelper.VoiceType.END
								: VoiceHelper.VoiceType.SPECIALATTACK02;
			var speech = new AllOutAttackCharacterVoiceSpeech(leaderName,
															  isMyLeaders,
															  voiceType,
															  duelType);
			// This local duration is the bubble's display time, separate from the shot's own
			// duration field: 0.2, plus the speech length raised to at least 1.2 when a speech
			// exists. A 0.9 speech gives 1.4, and no speech gives 0.2.
			var duration = 0.2f;
			if(speech.HasSpeech())
				duration += Mathf.Max(1.2f,
									  speech.SpeechDuration);
			// A dead leader gets the Death speech type and any other leader AllAttackLoop; my side
			// targets Leader2 and the opponent's side targets Leader1. SoundIndex ties the bubble
			// to the chosen voice line.
			messages.Add(this.duration,
						 new Leader.LeaderNormalSpeech
						 {
							 LeaderName = leaderName,
							 SpeechType = isLeaderDead
											  ? Leader.SpeechType.Death
											  : Leader.SpeechType.AllAttackLoop,
							 Duration = duration,
							 BubbleType = SpeechBubbleType.Talk,
							 SpeechTarget = isMyLeaders
												? Leader.SpeechTarget.Leader2
												: Leader.SpeechTarget.Leader1,
							 SpeechIndex = speech.SoundIndex
						 });
			// The shot advances by only 0.3, whatever the bubble's display time.
			this.duration += 0.3f;
		}
	}
}
