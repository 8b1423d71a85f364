/*
 * Builds an unrolled shot around a gravity mine message configured from the trigger's timing and
 * easing tables and queued with a start effect. Swap executions from innerExecutions are merged in
 * where the mine's rise ends. The fall and a one-second pause follow, and every remaining
 * execution is merged after that. Each Merge returns the new running time, which is fed back into
 * duration.
 */
using System.Collections.Generic;
using Melvezo;
using DG.Tweening;
using ClientMV.Data;
using ClientMV.Presentation;
using System.Linq;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;

namespace ClientMV.DuelScene
{
    public class RocketRaccoonShot : UnrolledShotBase
    {
        public RocketRaccoonShot(EvtaRel.Duel.Duel duel, TriggerPresentationData trigger, Slot from, List<Slot> targets, List<IExecution> innerExecutions) : base(trigger)
        {
            var timings = Trigger.TriggerTiming;
            var easings = Trigger.TriggerEasing;

            var gravityMineMessage = new GravityMineMessage();
            gravityMineMessage.From = from;
            gravityMineMessage.Trigger = Trigger;
            gravityMineMessage.Targets = targets;
            gravityMineMessage.StayDuration = timings["StayDuration"];
            gravityMineMessage.FloatDuration = timings["FloatDuration"];
            gravityMineMessage.UpDuration = timings["UpDuration"];
            gravityMineMessage.DownDuration = timings["DownDuration"];
            gravityMineMessage.StartDelay = timings["StartDelay"];

            gravityMineMessage.FloatEasing = easings["FloatEasing"];
            gravityMineMessage.StayEasing = easings["StayEasing"];
            gravityMineMessage.UpEasing = easings["UpEasing"];
            gravityMineMessage.DownEasing = easings["DownEasing"];
                
            this.messages.Add(this.duration, new TriggerStartEffect { From = from, Trigger = Trigger, HitBlinkList = targets } );
            this.messages.Add(this.duration, gravityMineMessage);
            // The wait before swaps covers start delay, float, stay and rise, but not the fall.
            // Example: 0.2+0.5+0.3+0.4 puts the swaps at 1.4.
            this.duration += timings["StartDelay"] + timings["FloatDuration"] + timings["StayDuration"] + timings["UpDuration"];

            ////스왑하는 대상 제거
            var removeExecutionList = new List<IExecution>();
            // Swaps are collected first and removed after the loop, because removing from a List
            // during foreach throws.
            foreach (var execution in innerExecutions)
            {
                if (execution is SwapCharacter)
                {
                    this.duration = this.Merge(execution, duel, this.duration);
                    removeExecutionList.Add(execution);
                }
            }

            foreach (var execution in removeExecutionList)
            {
                // Removal changes the caller's list, so the later loop sees only non-swap
                // executions.
                innerExecutions.Remove(execution);
            }
                
            this.duration += timings["DownDuration"];
            
            ////유저가 연출확인할 텀 필요
            this.duration += 1f;
            
            // Each Merge is given the time the previous call returned, so the remaining executions
            // run one after another.
            foreach (var execution in innerExecutions)
            {
                this.duration = this.Merge(execution, duel, this.duration);
            }
        }
    }
}
