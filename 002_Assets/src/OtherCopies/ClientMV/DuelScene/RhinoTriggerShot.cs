/*
 * Plays a melee attack on a first target, followed by a hit on all targets. A pre-presentation
 * message and the start effect are queued at the opening time, the melee attack goes in at
 * AttackStartTime, and the main message follows once the backstep and advance have played.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
  public class RhinoTriggerShot : TriggerShotBase
  {
    public RhinoTriggerShot(TriggerPresentationData trigger, Slot from, int fromId, List<Slot> targets, Slot targetSlot) : base(trigger)
    {
      MeleeAttack meleeAttackData = ClientMV.Data.DB.PresentationDataRepository.Data.DefaultCombatMotionData.MeleeAttackData;

      CharacterMeleeAttackMessage attackMessage = new CharacterMeleeAttackMessage
      {
        CardID          = fromId,
        PresentationData = meleeAttackData,
        TargetSlotEnum  = (int) targetSlot.SlotEnum,
        ShowRedBlink    = false
      };

      RhinoPrePresentationTriggerMessage preMessage = new RhinoPrePresentationTriggerMessage
      {
        From       = from,
        Trigger    = trigger,
        FirstTarget = targetSlot,
      };

      messages.Add(duration, new TriggerStartEffect
      {
        From          = from,
        Trigger       = trigger,
        HitBlinkList = targets,
      });

      messages.Add(duration, preMessage);
      duration += trigger.TriggerTiming["AttackStartTime"];

      messages.Add(duration, attackMessage);
      // The return phase is not added, so the main message lands at the end of the backstep plus
      // advance.
      duration += meleeAttackData.Backstep.BackstepDuration + meleeAttackData.Advance.AdvanceDuration;

      RhinoTriggerMessage message = new RhinoTriggerMessage
      {
        From = from,
        Trigger = trigger,
        Targets = targets,
        FirstTarget = targetSlot,
      };

      messages.Add(duration, message);
      // Adds a flat 1 to the length after the last message.
      ++duration;
    }
  }
}
