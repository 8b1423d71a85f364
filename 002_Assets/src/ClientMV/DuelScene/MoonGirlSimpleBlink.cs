/*
 * Blinks the source with a lens flare at its pivot, then merges the recover executions into the
 * timeline starting at RecoverStartTime.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Domain;
using ClientMV.Presentation;
using UnityEngine;
using EvtaRel.Duel;
using ClientMV.AssetBundle;
using EvtaRel.Duel.Execution;

namespace ClientMV.DuelScene
{
    public class MoonGirlSimpleBlink : TriggerShotBase
    {
        public MoonGirlSimpleBlink(TriggerPresentationData trigger, Slot from, Duel duel, List<IExecution> execs) : base(trigger)
        {
            TriggerMessage.PlayBlink(messages, duration, trigger, from);
            TriggerMessage.PlayPrefabAt(messages, duration, from, Prefab["LensFlare"], Prefab["Pivot"]);

            var recoverStartTime = trigger.TryGetTriggerTiming("RecoverStartTime");
            // Each Merge is given the time the previous one returned, and the caller's list is
            // left empty afterwards. The shot's length comes from RecoverDuration, not from the
            // merged time.
            foreach (var exec in execs)
            {
                recoverStartTime = Merge(exec, duel, recoverStartTime);
            }
            execs.Clear();

            duration += trigger.TryGetTriggerTiming("RecoverDuration");
        }
    }
}
