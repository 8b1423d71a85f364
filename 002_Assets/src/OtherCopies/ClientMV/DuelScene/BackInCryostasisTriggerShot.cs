/*
 * Queues a white blink on the targets and a message carrying the resource-count changes. After
 * trigger.Duration, it plays the trigger's executions: RemoveCharacter entries become removal
 * shots that leave the length unchanged, and other executions are chained one after another. The
 * passed execution list is emptied at the end.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Data;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using UnityEngine;

namespace ClientMV.DuelScene
{
    /// <summary>
    ///     백 인 크라이오스테이시스
    /// </summary>
    public class BackInCryostasisTriggerShot : TriggerShotBase
    {
        public BackInCryostasisTriggerShot(TriggerPresentationData trigger
            , List<Slot> targets
            , List<SetPlayerResourceCount> setResources
            , TriggerExecution execution
            , Duel duel)
            : base(trigger)
        {
            // TriggerStartEffect
            messages.Add(duration, new TriggerStartEffect { WhiteBlinkList = targets, Trigger = trigger });

            // BackInCryostasisTriggerMessage
            messages.Add(duration, new BackInCryostasisTriggerMessage() { Targets = targets, Trigger = trigger, SetResources = setResources });

            // The executions below start only after the full trigger duration.
            duration += trigger.Duration;

            //죽어야 할 카드가 있다면 죽이자.
            foreach (var exec in execution.Executions)
            {
                // Removals are merged at the current time without advancing it, so several
                // removals start together.
                var rc = exec as RemoveCharacter;
                if (rc != null)
                {
                    Merge(new RemoveCharacterShot(rc.CardId, rc.SlotEnum, false), duration);
                }
                else
                    duration = Merge(exec, duel, duration);
            }

            //처리한 execution 목록은 지운다.
            execution.Executions.Clear();
        }
    }
}
