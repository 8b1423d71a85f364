/*
 * Plays a leader-skill presentation, optionally starting with the common leader-skill effect under
 * the "Dev" feature matrix. It then steps through the executions half a second apart. An execution
 * that sets the opposing player's resource count also gets a leader-hit message that uses the
 * "Dummy" card's hit effect.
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
	class SpiderManLeaderSkillShot : UnrolledShotBase {
		public SpiderManLeaderSkillShot(Duel duel, PlayerNo playerNo, List<IExecution> executions, ZenviRen.Data.Trigger leaderSkillTrigger) {
			if (Melvezo.GameSystem.Config.Get("FeatureMatrix") == "Dev") {
				var commonLeaderSkill = leaderSkillTrigger.GetPresentationName();
				var presentationData = ZenviRen.Data.DB.CardDataRepository.GetTriggerPresentationData(commonLeaderSkill);
				if (presentationData != null)
					messages.Add(
						duration,
						new PlayCommonLeaderSkillEffectMessage { TargetPlayer = playerNo, Trigger = presentationData }
					);
			}

			// Duration grows by 0.5 after each execution, even when its query fails; three
			// executions starting from 0 begin at 0, 0.5 and 1.0.
			foreach (var execution in executions) {
				var exec = execution as SetPlayerResourceCount;
				// The leader-hit message is placed at the same time as this execution's own shot
				// and is added before it.
				if (exec != null && exec.PlayerNo == playerNo.GetOppositePlayerNo()) {
					var presentationData = ZenviRen.Data.DB.CardDataRepository.GetCardPresentationData("Dummy");

					var message = new HitLeaderMessage { Player = exec.PlayerNo, HitEffect = presentationData.Common.Hit.Effect, FinalAttack = false, MuteSound = false };
					messages.Add(duration, message);
				}

				var shot = new PresentationShotFactoryBase.QueryShot(execution, duel);
				if (shot.Query(null))
					Merge(shot.Shot, duration);

				// 쇼트 사이에 딜레이를 추가하여 이펙트끼리 겹치지 않도록 한다.
				duration += 0.5f;
			}
		}
	}
}
