using System.Collections.Generic;
using EvtaRel.Data;
using ClientMV.Data;
using static ClientMV.Data.DB;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// Builds a trigger shot in which the source attacks each target in turn, using the MeleeAttack
    /// data passed in. It schedules the hit blink first, then waits AttackStartTime. Each target
    /// gets a melee animation, and a hit message follows once backstep and advance have played.
    /// </summary>
    public class SimpleMeleeAttackTriggerShot : TriggerShotBase
    {
        public SimpleMeleeAttackTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets,int fromId,string fromName,MeleeAttack data) : base(trigger)
        {
            CommonData cardData = CardDataRepository.GetCardPresentationData(fromName).Common;
            var timing = trigger.TriggerTiming;
            messages.Add(duration, new TriggerStartEffect
            {
                From = from,
                HitBlinkList = targets,
                Trigger = trigger
            }); ;
            duration += timing["AttackStartTime"];

            // Trace with AttackStartTime 0.4, backstep 0.2, advance 0.3, return 0.5 and two
            // targets, starting from d: the animations fall at d+0.4 and d+1.4, the hits at d+0.9
            // and d+1.9, and the shot ends at d+2.0.
            for (int i = 0; i < targets.Count; ++i)
            {
                var target = targets[i];
                var animationMessage = new CharacterMeleeAttackMessage
                {
                    CardID = fromId,
                    PresentationData = data,
                    TargetSlotEnum = target.SlotEnum,
                    ShowRedBlink = false
                };
                messages.Add(duration, animationMessage);
                duration += data.Backstep.BackstepDuration;
                duration += data.Advance.AdvanceDuration;

                messages.Add(duration, new SimpleMeleeAttackTriggerMessage
                {
                    From = from,
                    Target = target,
                    Trigger = trigger
                });

                // Only the last target skips the return and adds a fixed 0.1. An empty list adds
                // just AttackStartTime.
                if (i == targets.Count - 1)
                {
                    duration += 0.1f;
                }
                else
                {
                    duration += data.Return.ReturnDuration;
                }
            }
        }
    }
}
