/*
 * Builds a timed leader-skill presentation. Under the "Dev" feature matrix it first places a
 * common leader-skill effect at the current time. It then blinks the targets, plays a hit one
 * second later, and merges every execution's shot at that hit time into the inherited message
 * timeline.
 */
using System.Collections.Generic;
using EvtaRel;
using EvtaRel.Duel.Execution;
using ZenviRen.Data;
using ZenviRen.Data.DB;
using ZenviRen.Presentation;
using ZenviRen.Protocol;
using ZenviRen.ReddotIndicator;
using ZenviRen.UI;
using ZenviRen.UI.DeckEditor;
using ZenviRen.UI.Modal;
using EvtaRel.Duel;

namespace ZenviRen.DuelScene {
	class BlackPantherLeaderSkillShot : UnrolledShotBase {
		public BlackPantherLeaderSkillShot(Duel duel, PlayerNo playerNo, string leaderName, List<Slot> targets, List<IExecution> executions, ZenviRen.Data.Trigger leaderSkillTrigger) {
			if (Melvezo.GameSystem.Config.Get("FeatureMatrix") == "Dev") {
				var commonLeaderSkill = leaderSkillTrigger.GetPresentationName();
				var presentationData = ZenviRen.Data.DB.CardDataRepository.GetTriggerPresentationData(commonLeaderSkill);
				if (presentationData != null)
					this.messages.Add(
						this.duration,
						new PlayCommonLeaderSkillEffectMessage { TargetPlayer = playerNo, Trigger = presentationData }
					);
			}

			// The blink and the hit share one trigger built from an empty name rather than from
			// the leader skill.
			var presentationTrigger = new TriggerPresentationData(string.Empty);
			// 이펙트 블링크
			messages.Add(duration, new TriggerStartEffect { HitBlinkList = targets, Trigger = presentationTrigger });
			// Delays the hit and all execution shots by 1.0 seconds; from a start of 0, the blink
			// is at 0 and the hit and merged shots are at 1.
			duration += 1.0f;

			var hitMessage = (new SimpleHitMessage { Targets = targets, Trigger= presentationTrigger });
			messages.Add(duration, hitMessage);

			// Only executions whose query succeeds add a shot, and all of them are merged at the
			// same start time.
			foreach (var execution in executions) {
				var shot = new PresentationShotFactoryBase.QueryShot(execution, duel);
				if (shot.Query(null))
					Merge(shot.Shot, duration);
			}
		}
	}
}
