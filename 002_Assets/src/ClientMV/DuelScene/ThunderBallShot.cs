/*
 * Plays a combat trigger message, then merges each execution of the trigger in sequence starting
 * at the hit start time. It clears the executions afterwards and takes its combat data from the
 * character type.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using Melvezo;
using System.Collections.Generic;

namespace ClientMV.DuelScene
{
    public class ThunderBallTriggerMessage : TriggerPresentationMessageBase
    {
    }

    public class ThunderBallTriggerShot : CombatTriggerShotBase
    {
        public ThunderBallTriggerShot(
            TriggerPresentationData trigger,
            Slot from, List<Slot> targets,
            global::EvtaRel.Duel.Execution.TriggerExecution execution,
            global::EvtaRel.Duel.Duel duel) : base(trigger, from, targets, true)
        {   
            messages.Add(duration, new ThunderBallTriggerMessage()
            {
                Trigger = trigger,
                From = from,
                Targets = targets,
            });
            // This timeline runs in a local variable, so duration itself is not advanced by the
            // merged executions.
            float timing = trigger.TriggerTiming["HitStartTime"];
            foreach (var e in execution.Executions)
                timing = Merge(e, duel, timing);
            execution.Executions.Clear();
        }

        protected override CombatPresentationData GetCombatPresentationData()
        {
            // Selects the character type of combat data for the base combat shot.
            return GetData(CombatDataType.Character);
        }
    }
}
