/*
 * Resolves a taunt trigger against a leader. The resolve message plays first, then the execution's
 * sub-executions are merged one after another, and their list is emptied afterwards.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Data;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;

namespace ClientMV.DuelScene
{
    public class OdinBattleLineTauntResolveTriggerMessage : TriggerPresentationMessageBase
    {
        public Leader LeaderTarget;
    }

    public class OdinBattleLineTauntResolveTriggerShot : TriggerShotBase
    {
        public OdinBattleLineTauntResolveTriggerShot(TriggerPresentationData trigger, Slot from, Leader leaderTarget, TriggerExecution execution, Duel duel) :
            base(trigger)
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
                if (exec is SetCharacterHp)
                {
                    // After each SetCharacterHp merge, the timing entry named test is added as an
                    // extra gap before the next execution.
                    duration += trigger.TriggerTiming["test"];
                }
            }

            // After clearing, any later pass over execution.Executions finds none of the entries
            // merged here.
            execution.Executions.Clear();
        }
    }
}
