using EvtaRel.Data;
using ClientMV.Data;
using ClientMV.Presentation;
using System.Collections.Generic;
using Melvezo;
using ClientMV.UI;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// Builds a combat trigger shot that uses the "FirearmCombatLeader" presentation data. It
    /// schedules the hit blink and adds a fixed 0.6. Build then extends the base length by the
    /// optional PostDelay.
    /// </summary>
    public class SimpleFireTriggerShot : CombatTriggerShotBase
    {
        public SimpleFireTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets, TriggerType type) : base(trigger, from, targets, true)
        {
            this.trigger = trigger;
            messages.Add(duration, new TriggerStartEffect
            {
                From = from,
                HitBlinkList = targets,
                Trigger = trigger
            });

            // Only a KnockOut trigger adds the groggy effect, and it starts at the same offset as
            // the blink.
            if (type == TriggerType.KnockOut)
            {
                messages.Add(duration, new TriggerGroggyEffect
                {
                    From = from,
                    Trigger = trigger
                });
            }
            
            duration += 0.6f;
        }

        protected override CombatPresentationData GetCombatPresentationData()
        {
            return GetData("FirearmCombatLeader");
        }

        public override float Build()
        {
            // A missing PostDelay key counts as 0, so the length stays the base result.
            return base.Build() + trigger.TriggerTiming.GetOrDefault("PostDelay", 0f);
        }
    }
}
