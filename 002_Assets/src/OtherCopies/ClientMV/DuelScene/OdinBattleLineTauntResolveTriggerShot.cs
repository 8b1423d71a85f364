/*
 * Resolves Odin's taunt. The resolve message plays for the trigger duration. Each execution of the
 * trigger is then merged in order after it, and the list is cleared.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel.Execution;

namespace ClientMV.DuelScene
{
	public class OdinBattleLineTauntResolveTriggerShot : TriggerShotBase
	{
		public OdinBattleLineTauntResolveTriggerShot(TriggerPresentationData trigger, Slot from, Leader leaderTarget, TriggerExecution execution, EvtaRel.Duel.Duel duel) : base(trigger)
		{
			messages.Add(duration, new OdinBattleLineTauntResolveTriggerMessage
			{
				From = from,
				LeaderTarget = leaderTarget,
				Trigger = trigger
			});
			duration += trigger.Duration;

			foreach (var exec in execution.Executions)
			{
				duration = Merge(exec, duel, duration);
				// Only SetCharacterHp executions get the extra wait from the "test" timing entry,
				// added after that execution's own time.
				if (exec is SetCharacterHp)
				{
					// trigger 시작하자마자 echo에서 카드가 사라져버림. 그래서 일부러 딜레이 넣어준다
					duration += trigger.TriggerTiming["test"];
				}
			}
			execution.Executions.Clear();
		}
	}
}
