/*
 * Builds a timed list of presentation messages for a slash trigger that hits several targets one
 * after another, using one shared sword melee motion. Two start effects are queued at the opening
 * time, and then duration moves forward by AttackStartTime. For each target, duration then moves
 * past the motion's backstep and advance, the slash, the return and the hit delay, so each later
 * target starts only after the previous one has finished.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
  public class SimpleSlashTriggerShot : TriggerShotBase
  {
    public SimpleSlashTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets, string fromName, int fromId, System.Action<Slot, float> onHitAction = null)
      : base(trigger)
    {
      messages.Add(duration, new TriggerStartEffect
      {
        From = from,
        HitBlinkList = targets,
        Trigger = null,
      });

      // This one record times every target's attack; its backstep, advance and return lengths set
      // the spacing between hits.
      MeleeAttack meleeAttackData = ClientMV.Data.DB.CardDataRepository.GetCombatPresentationData("Trigger_MeleeSwordLegacy").MeleeAttackData;
      var timing = trigger.TriggerTiming;

      messages.Add(duration, new TriggerStartEffect
      {
        From = from,
        EffectBlinkList = targets,
        Trigger = trigger,
      });

      duration += timing["AttackStartTime"];

      // Flips after each hit, so with three targets the slash messages get false, true, false.
      bool reverseEffect = false;
      for (int i = 0;i < targets.Count;++i)
      {
        Slot target = targets[i];

        CharacterMeleeAttackMessage characterMeleeAttackMessage = new CharacterMeleeAttackMessage
        {
          CardID = fromId,
          PresentationData = meleeAttackData,
          TargetSlotEnum = (int)target.SlotEnum,
          ShowRedBlink = false,
        };

        messages.Add(duration, characterMeleeAttackMessage);

        // 이동 시간
        duration += meleeAttackData.Backstep.BackstepDuration;

        // 공격 시간
        duration += meleeAttackData.Advance.AdvanceDuration;

        messages.Add(duration, new SimpleSlashTriggerMessage
        {
          From = from,
          Target = target,
          Trigger = trigger,
          ReverseEffect = reverseEffect
        });

        // The callback gets the same time the slash message was queued at, so the caller can line
        // up hit results with it.
        onHitAction?.Invoke(target, duration);

        reverseEffect = !reverseEffect;

        // 복귀 시간
        if (i == targets.Count - 1)
        {
          // The last target adds a fixed 0.1 instead of the motion's return duration, which
          // shortens the tail after the final hit.
          duration += 0.1f;
        }
        else
        {
          duration += meleeAttackData.Return.ReturnDuration;
        }

        duration += timing["HitDelay"];
      }
    }
  }
}
