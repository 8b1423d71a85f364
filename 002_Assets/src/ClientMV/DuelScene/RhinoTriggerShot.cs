/*
 * Plays the Rhino trigger in three stages. First, a start effect and a pre-presentation message
 * are sent toward the first target. After AttackStartTime, a melee attack message on that slot is
 * added. Once the backstep and advance phases have passed, the main Rhino message for all targets
 * is added, and the shot is held one more second.
 */
using ClientMV.Presentation;
using ClientMV.Data;
using EvtaRel;
using Melvezo;

namespace ClientMV.DuelScene
{
    using static ClientMV.Data.DB;
    /// <summary>
    /// Sent at the start, before the melee attack, and carries only the first target slot.
    /// </summary>
    public class RhinoPrePresentationTriggerMessage : TriggerPresentationMessageBase
    {
        public Slot FirstTarget;

    }

    public class RhinoTriggerMessage : TriggerPresentationMessageBase
    {
        /// <summary>
        /// Maps slot enums to slots for the main Rhino message.
        /// </summary>
        public EnumDictionary<SlotEnum, Slot> ToTargetDictionary;
        public Slot FirstTarget;

    }

    public class RhinoTriggerShot : TriggerShotBase
    {
        public RhinoTriggerShot(ClientMV.Data.TriggerPresentationData trigger, Slot from, int fromId, System.Collections.Generic.List<Slot> targets, Slot targetSlot)
            : base(trigger)
        {
            // The shared default melee motion supplies both the attack message data and the phase
            // lengths used for timing.
            MeleeAttack meleeData = PresentationDataRepository.Data.DefaultCombatMotionData.MeleeAttackData;

            // Built up front but queued only after AttackStartTime; ShowRedBlink is false because
            // the start effect already blinks the targets.
            CharacterMeleeAttackMessage attackMessage = new CharacterMeleeAttackMessage
            {
                CardID = fromId,
                PresentationData = meleeData,
                TargetSlotEnum = (int)targetSlot.SlotEnum,
                ShowRedBlink = false,
            };
            RhinoPrePresentationTriggerMessage gotoCenterMessage = new RhinoPrePresentationTriggerMessage { From = from, Trigger = trigger, FirstTarget = targetSlot };

            messages.Add(duration, new TriggerStartEffect { From = from, Trigger = trigger, HitBlinkList = targets });
            messages.Add(duration, gotoCenterMessage);
            duration += trigger.TriggerTiming["AttackStartTime"];
            messages.Add(duration, attackMessage);
            // With Backstep 0.2 and Advance 0.3, the main message starts 0.5 after the attack, at
            // the moment of contact; the return phase is not waited for.
            duration += meleeData.Backstep.BackstepDuration + meleeData.Advance.AdvanceDuration;

            RhinoTriggerMessage message = new RhinoTriggerMessage { From = from, Trigger = trigger, Targets = targets, FirstTarget = targetSlot };
            messages.Add(duration, message);

            // A fixed one-second tail follows the main message.
            duration += 1;
        }
    }
}
