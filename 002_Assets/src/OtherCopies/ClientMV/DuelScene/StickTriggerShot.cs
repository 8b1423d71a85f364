using System.Collections.Generic;
using EvtaRel.Data;
using ClientMV.Data;
using static ClientMV.Data.DB;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// Builds a trigger shot that strikes each target in turn with the shared
    /// "Trigger_MeleeSwordLegacy" melee data. The hit blink starts, then AttackStartTime passes.
    /// Each target gets a melee animation, and the hit message is keyed after its backstep and
    /// advance.
    /// </summary>
    public class StickTriggerShot : TriggerShotBase
    {
        public StickTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets, int fromId, string fromName) : base(trigger)
        {
            var attackData = CardDataRepository.GetCombatPresentationData("Trigger_MeleeSwordLegacy").MeleeAttackData;
            var timing = trigger.TriggerTiming;
            messages.Add(duration, new TriggerStartEffect
            {
                From = from,
                Trigger = trigger,
                HitBlinkList = targets
            });
            duration += timing["AttackStartTime"];

            // Example with one target, a start of d, AttackStartTime 0.5, backstep 0.1 and advance
            // 0.2: the animation falls at d+0.5, the hit at d+0.8, and the shot ends at d+0.9.
            // With no targets it ends at d+0.5.
            for (int i = 0; i < targets.Count; ++i)
            {
                var target = targets[i];
                var animationMessage = new CharacterMeleeAttackMessage
                {
                    CardID = fromId,
                    PresentationData = attackData,
                    TargetSlotEnum = target.SlotEnum,
                    ShowRedBlink = false
                };
                messages.Add(duration, animationMessage);
                duration += attackData.Backstep.BackstepDuration;
                duration += attackData.Advance.AdvanceDuration;

                messages.Add(duration, new StickTriggerMessage
                {
                    From = from,
                    Target = target,
                    Trigger = trigger
                });

                // Earlier targets add the return time so the next attack begins after the return.
                // The final target adds a fixed 0.1 instead.
                if (i == targets.Count - 1)
                {
                    duration += 0.1f;
                }
                else
                {
                    duration += attackData.Return.ReturnDuration;
                }
            }
        }
    }
}
