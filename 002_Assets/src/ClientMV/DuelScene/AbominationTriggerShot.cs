/*
 * Two trigger shots for one character. The buff shot plays the start effect and a buff message on
 * the source slot alone, over the trigger duration. The attack shot takes its combat presentation
 * from leader combat data.
 */
using System.Collections.Generic;
using EvtaRel.Duel;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class AbominationBuffTriggerShot : TriggerShotBase
    {
        public AbominationBuffTriggerShot(TriggerPresentationData trigger, Slot from)
            : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect{ From = from, Trigger = trigger});
            messages.Add(duration, new BuffTriggerMessage{Trigger = trigger, Targets = new List<Slot>{from} });

            duration += trigger.Duration;
        }
    }

    public class AbominationAttackTriggerShot : CombatTriggerShotBase
    {
        public AbominationAttackTriggerShot(TriggerPresentationData trigger, Slot from, List<Leader> targets)
            : base(trigger, from, targets)
        {
            float triggerDuration = trigger.Duration;

            // The net change is AttackStartTime minus Duration, so the value can shrink: with 0.8
            // and 1.2 it drops by 0.4.
            duration += trigger.TriggerTiming["AttackStartTime"] - triggerDuration;
        }
        protected override CombatPresentationData GetCombatPresentationData()
        {
            return GetData(CombatDataType.Leader);
        }
    }
}
