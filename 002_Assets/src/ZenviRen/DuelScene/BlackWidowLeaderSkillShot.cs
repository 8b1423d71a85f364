/*
 * Schedules a leader-skill presentation in steps. Under the "Dev" feature matrix, wait times are
 * read from the common leader-skill data, and a common effect is placed after the resource-consume
 * and leader-buff waits. The blink effect, the Black Widow trigger message from the first target
 * and the execution shots then follow at increasing times. Outside "Dev" every wait stays 0, so
 * all messages share the starting duration.
 */
using System.Collections.Generic;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using ZenviRen.Data;
using ZenviRen.Data.DB;
using ZenviRen.Presentation;
using ZenviRen.Protocol;
using ZenviRen.ReddotIndicator;
using ZenviRen.UI;
using ZenviRen.UI.DeckEditor;
using ZenviRen.UI.Modal;

namespace ZenviRen.DuelScene {
	/// <summary>
	/// Marker message type with nothing beyond its base class.
	/// </summary>
	public class BlackWidowLeaderTriggerMessage : TriggerPresentationMessageBase { }

	class BlackWidowLeaderSkillShot : UnrolledShotBase {
		public BlackWidowLeaderSkillShot(Duel duel, PlayerNo playerNo, List<Slot> targets, ZenviRen.Data.Trigger trigger, List<IExecution> executions, bool hasConsumedResource, ZenviRen.Data.Trigger leaderSkillTrigger) {
			var data = ZenviRen.Data.DB.CardDataRepository.GetTriggerPresentationData(trigger.GetPresentationName());
			var commonSkillData = data;
			// Passed as the default to every timing lookup below.
			var defaultTrigger = 0.0f;
			var resourceConsumeDuration = 0.0f;
			var leaderBuffDuration = 0.0f;
			var blinkDuration = 0.0f;
			var characterBuffDuration = 0.0f;
			var resumeDuration = 0.0f;
			if (Melvezo.GameSystem.Config.Get("FeatureMatrix") == "Dev") {
				commonSkillData = ZenviRen.Data.DB.CardDataRepository.GetTriggerPresentationData(leaderSkillTrigger.GetPresentationName());
				if (commonSkillData != null) {
					// The resource-consume wait is counted only when a resource was consumed;
					// otherwise it stays 0.
					if (hasConsumedResource)
						resourceConsumeDuration = commonSkillData.TryGetTriggerTiming("WaitForEndResourceConsume", defaultTrigger);
					leaderBuffDuration = commonSkillData.TryGetTriggerTiming("WaitForLeaderBuff", defaultTrigger);
					blinkDuration = commonSkillData.TryGetTriggerTiming("WaitForCharacterBlink", defaultTrigger);
					characterBuffDuration = commonSkillData.TryGetTriggerTiming("WaitForCharacterBuff", defaultTrigger);
					resumeDuration = commonSkillData.TryGetTriggerTiming("WaitForResume", defaultTrigger);

					// With consume 0.5, leader buff 1.0, blink 0.3, character buff 0.4 and resume
					// 0.2 from duration 0, the common effect is at 1.5, the blink at 1.8, the
					// trigger message at 2.2 and the execution shots at 2.4.
					duration += resourceConsumeDuration + leaderBuffDuration;
					messages.Add(duration, new PlayCommonLeaderSkillEffectMessage {
						TargetPlayer = playerNo,
						Trigger = commonSkillData
					});
				}
			}
			duration += blinkDuration;
			messages.Add(duration, new TriggerStartEffect { EffectBlinkList = targets, Trigger = data });
			duration += characterBuffDuration;
			// targets[0] needs at least one target; an empty list makes the indexer throw.
			messages.Add(duration, new BlackWidowLeaderTriggerMessage {
				From = targets[0],
				Trigger = data
			});
			duration += resumeDuration;
			// Every successful execution shot is merged at the same time, after the resume wait.
			foreach (var execution in executions) {
				var shot = new PresentationShotFactoryBase.QueryShot(execution, duel);
				if (shot.Query(null))
					Merge(shot.Shot, duration);
			}
		}
	}
}
