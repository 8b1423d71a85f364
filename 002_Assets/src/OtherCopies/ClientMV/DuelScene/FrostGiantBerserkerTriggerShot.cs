/*
 * Queues a berserker melee strike for each target in turn, using the default combat motion. After
 * the start effect and EffectStartTime, each target gets a trigger message and a melee attack
 * message at the same time. Duration then advances by backstep, advance, return and a 0.2 gap
 * before the next target begins.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel.Duel.Execution;

namespace ClientMV.DuelScene
{
  public class FrostGiantBerserkerTriggerShot : TriggerShotBase
  {
    public FrostGiantBerserkerTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets, int fromId)
      : base(trigger)
    {
      // One motion record drives both the attack animation and the trigger message's slash and hit
      // delays, which keeps the effect in step with the swing.
      MeleeAttack meleeAttackData = ClientMV.Data.DB.PresentationDataRepository.Data.DefaultCombatMotionData.MeleeAttackData;
      var timing = trigger.TriggerTiming;

      messages.Add(duration, new TriggerStartEffect
      {
        From = from,
        Trigger = trigger,
        HitBlinkList = targets,
      });

      duration += timing["EffectStartTime"];

      // The slash delay equals the backstep length and the hit delay equals backstep plus advance,
      // both measured from the time this target's attack is queued.
      foreach (var target in targets)
      {
        // trigger
        messages.Add(duration, new FrostGiantBerserkerTriggerMessage
        {
          From = from,
          Trigger = trigger,
          Target = target,
          SlashStartDelay = meleeAttackData.Backstep.BackstepDuration,
          HitEffectStartDelay = meleeAttackData.Backstep.BackstepDuration + meleeAttackData.Advance.AdvanceDuration,
        });

        // 버서커 일반 공격
        messages.Add(duration, new CharacterMeleeAttackMessage
        {
          CardID = fromId,
          PresentationData = meleeAttackData,
          TargetSlotEnum = (int)target.SlotEnum,
          ShowRedBlink = false,
        });

        // 이동 시간
        duration += meleeAttackData.Backstep.BackstepDuration;

        // 공격 시간
        duration += meleeAttackData.Advance.AdvanceDuration;

        // 복귀 시간
        duration += meleeAttackData.Return.ReturnDuration;

        // A fixed 0.2 gap follows each target, including the last, so three targets add it three
        // times.
        duration += 0.2f;
      }
    }
  }
}
