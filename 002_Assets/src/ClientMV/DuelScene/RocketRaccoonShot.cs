/*
 * Runs a gravity-mine presentation and splices the trigger's inner executions into the same
 * timeline. The mine message carries every phase length and easing. Character swaps are merged at
 * the top of the rise, before the fall, and are removed from the caller's list. All remaining
 * executions follow after the fall plus a one-second pause.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel.Data;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using DG.Tweening;
using UnityEngine;

namespace ClientMV.DuelScene
{
    //グラビティマインのプレゼン
    public class GravityMineMessage : TriggerPresentationMessageBase
    {
        //トリガー全体の始まる時間
        public float StartDelay;
        //ふわふわしている時間
        public float FloatDuration;
        //止まっている時間
        public float StayDuration;
        //上昇する時間
        public float UpDuration;
        //落ちる時間
        public float DownDuration;
        //ふわふわする動き
        public Ease FloatEasing;
        //上下する動き
        public Ease StayEasing;
        //上に上がる動き
        public Ease UpEasing;
        //下に落ちる動き
        public Ease DownEasing;
    }

    public class RocketRaccoonShot : UnrolledShotBase
    {
        public RocketRaccoonShot(
            Duel duel, 
            TriggerPresentationData trigger, 
            Slot from, 
            List<Slot> targets,
            List<IExecution> innerExecutions) : base(trigger)
        {
            var timing = trigger.TriggerTiming;
            var ease = trigger.TriggerEasing;
            
            var message = new GravityMineMessage
            {
                From = from,
                Trigger = trigger,
                Targets = targets,
                StayDuration = timing["StayDuration"],
                FloatDuration = timing["FloatDuration"],
                UpDuration = timing["UpDuration"],
                DownDuration = timing["DownDuration"],
                StartDelay = timing["StartDelay"],
                FloatEasing = ease["FloatEasing"],
                StayEasing = ease["StayEasing"],
                UpEasing = ease["UpEasing"],
                DownEasing = ease["DownEasing"],
            };
            
            messages.Add(duration, new TriggerStartEffect
            {
                From = from, // Slot型
                Trigger = trigger, // TriggerPresentationData型
                HitBlinkList = targets,// Slotのリスト
            });
            
            messages.Add(duration, message);
            

            // The offset now sits at the top of the rise: StartDelay 0.2, FloatDuration 0.5,
            // StayDuration 0.3 and UpDuration 0.4 put it at 1.4.
            duration += timing["StartDelay"] + timing["FloatDuration"] + timing["StayDuration"] +timing["UpDuration"];

            //スワップは、早めに動かしておく
            List<IExecution> removeList = new List<IExecution>();
            
            foreach (var execution in innerExecutions)
            {
                if (execution is SwapCharacter)
                {
                    // Merge returns the time its execution finishes, so several swaps queue one
                    // after another from that point.
                    duration = Merge(execution, duel, duration);
                    removeList.Add(execution);
                }
            }
            
            // Removal happens in a second loop because removing from innerExecutions inside the
            // foreach above would throw; the list belongs to the caller, so the caller's list
            // loses its swaps too.
            foreach (var removeExecution in removeList)
            {
                innerExecutions.Remove(removeExecution);
            }
            
            // Continuing the example with DownDuration 0.3 and no swaps, the remaining executions
            // start at 1.4 + 0.3 + 1 = 2.7, each after the previous one's returned finish time.
            duration += timing["DownDuration"] + 1f;
            
            //Executionの処理
            foreach (var execution in innerExecutions)
            {
                duration = Merge(execution, duel, duration);
            }
        }
    }
}
