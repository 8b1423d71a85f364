/*
 * Blinks the target leader, plays the LeaderDamage prefab at LeaderDamageStartTime, and merges the
 * executions starting at that same time.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Domain;
using ClientMV.Presentation;
using UnityEngine;
using EvtaRel.Duel.Execution;
using EvtaRel.Duel;

namespace ClientMV.DuelScene
{
    public class CatBurglarLeaderDamageShot : TriggerShotBase
    {
        public CatBurglarLeaderDamageShot(TriggerPresentationData trigger, Leader targetLeader, Duel duel, List<IExecution> execs) : base(trigger)
        {
            var startTime = trigger.TryGetTriggerTiming("LeaderDamageStartTime");

            TriggerMessage.PlayBlinkLeader(messages, duration, trigger, targetLeader);
            TriggerMessage.PlayDamagedLeader(messages, startTime, targetLeader, Prefab["LeaderDamage"]);

            var end = startTime;
            // Each Merge is given the time the previous one returned, and the caller's list is
            // left empty afterwards. The shot's length comes from LeaderDamageDuration, not from
            // the merged time.
            foreach (var exec in execs)
            {
                end = Merge(exec, duel, end);
            }

            execs.Clear();

            duration += trigger.TryGetTriggerTiming("LeaderDamageDuration");
        }
    }
}
