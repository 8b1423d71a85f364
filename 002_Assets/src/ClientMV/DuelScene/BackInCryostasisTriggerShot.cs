/*
 * Blinks the targets white and sends the message that carries the resource changes. After the
 * trigger's own duration, it lays the trigger's executions onto the timeline.
 */
using System.Collections.Generic;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class BackInCryostasisTriggerShot : TriggerShotBase
    {
        public BackInCryostasisTriggerShot(TriggerPresentationData trigger, List<Slot> targets, List<SetPlayerResourceCount> setResources, TriggerExecution execution, Duel duel)
            : base(trigger)
        {
            // 버스트 색 : White
            // 테두리 색 : White
            messages.Add(duration, new TriggerStartEffect { WhiteBlinkList = targets, Trigger = trigger });
            messages.Add(duration, new BackInCryostasisTriggerMessage { Targets = targets, Trigger = trigger, SetResources = setResources });

            duration += trigger.Duration;

            foreach (var exec in execution.Executions)
            {
                var removeExec = exec as RemoveCharacter;
                if (removeExec != null)
                {
                    // A removal starts at the current time, but its end is discarded, so removals
                    // overlap whatever follows instead of delaying it.
                    Merge(new RemoveCharacterShot(removeExec.CardId, removeExec.SlotEnum, false), duration);
                }
                else
                {
                    // Every other execution is chained, starting where the previous one ended.
                    duration = Merge(exec, duel, duration);   
                }
            }

            // The list is emptied after scheduling, so anything that reads execution.Executions
            // later finds nothing left to present.
            execution.Executions.Clear();
        }
    }
}
