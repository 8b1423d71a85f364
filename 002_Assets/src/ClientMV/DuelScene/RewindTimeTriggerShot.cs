/*
 * Blinks the targets white and sends the rewind message. From RemoveStartTime it schedules the
 * trigger's executions: removals all start at that time, while recruits and other executions run
 * one after another. The execution list is emptied afterwards.
 */
using System.Collections.Generic;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using ClientMV.Data;
using static ClientMV.Data.DB;
using ClientMV.Presentation;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class RewindTimeTriggerShot : TriggerShotBase
    {
        public RewindTimeTriggerShot(TriggerPresentationData trigger, List<Slot> targets, TriggerExecution execution, Duel duel)
            : base(trigger)
        {
            // 버스트 색 : White
            // 테두리 색 : White
            messages.Add(duration, new TriggerStartEffect { WhiteBlinkList = targets, Trigger = trigger });
            messages.Add(duration, new RewindTimeTriggerMessage { Targets = targets, Trigger = trigger });

            var timing = trigger.TriggerTiming;
            duration += timing["RemoveStartTime"];

            foreach (var exec in execution.Executions)
            {
                var removeExec = exec as RemoveCharacter;
                if (removeExec != null)
                {
                    // A removal's end is ignored, so removals overlap the next step instead of
                    // delaying it.
                    Merge(new RemoveCharacterShot(removeExec.CardId, removeExec.SlotEnum, false), duration);
                    continue;
                }

                // 리크루트 : 정규
                var recruitExec = exec as RecruitCharacterScript;
                if(recruitExec != null)
                {
                    var data = duel.FindCardDesc(recruitExec.CardId);
                    // Recruits use the appear presentation of the card data keyed "Default", and
                    // its duration, together with the recruited card's description.
                    var defaultAppear = CardDataRepository.GetCardPresentationData("Default").Common.Appear;
                    var shot = new RecruitCharacterScriptTriggerShot(duel, recruitExec.SlotEnum, data, defaultAppear, true, defaultAppear.Duration);
                    duration = Merge(shot, duration);
                    continue;
                }

                // Any other execution is chained from the current time and pushes it forward.
                duration = Merge(exec, duel, duration);
            }

            execution.Executions.Clear();
        }
    }
}
