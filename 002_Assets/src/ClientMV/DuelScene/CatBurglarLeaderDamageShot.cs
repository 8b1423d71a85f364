/*
 * Presents damage to a leader and folds the related executions into the same shot, one after
 * another, starting at the damage time.
 */
using UnityEngine;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using System.Collections.Generic;

namespace ClientMV.DuelScene
{
    public class CatBurglarLeaderDamageShot : TriggerShotBase
    {
        public CatBurglarLeaderDamageShot(TriggerPresentationData trigger, Leader targetLeader, Duel duel, List<IExecution> execs) : 
            base(trigger)
        {
            var timing = trigger.TryGetTriggerTiming("LeaderDamageStartTime", 0.00f);
            TriggerMessage.PlayBlinkLeader(messages, duration, trigger, targetLeader, TargetBlinkType.Hit);
            TriggerMessage.PlayDamagedLeader(messages, timing, targetLeader, Prefab["LeaderDamage"]);
            
            var execTiming = timing;
            
            // Each Merge returns a time that becomes the next execution's start. The caller's list
            // is empty once this constructor returns.
            foreach (IExecution exec in execs)
            {
                execTiming = Merge(exec, duel, execTiming);
            }
            
            execs.Clear();
            
            // The shot length comes from LeaderDamageDuration, defaulting to 0, rather than from
            // trigger.Duration.
            duration += trigger.TryGetTriggerTiming("LeaderDamageDuration", 0.00f);
        }
    }
}
