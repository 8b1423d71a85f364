/*
 * Blinks the targets white and the center target as a hit, waits for an optional AttackStartTime
 * (zero when it is absent), then folds the execution results into the shot one after another.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel.Duel.Execution;

namespace ClientMV.DuelScene
{
  public class PublicEnemyTriggerShot : UnrolledShotBase
  {
    public PublicEnemyTriggerShot(TriggerPresentationData trigger, List<Slot> targets, Slot centerTarget,
      TriggerExecution execution, EvtaRel.Duel.Duel duel) : base(trigger)
    {
      messages.Add(duration, new TriggerStartEffect
      {
        WhiteBlinkList = targets,
        HitBlinkList = new List<Slot> { centerTarget},
        Trigger = trigger,
      });

      duration += trigger.TryGetTriggerTiming("AttackStartTime", 0);

      foreach (var result in execution.Executions)
      {
        // PincerAttack results become their own shot and SetCharacterHp results are skipped; any
        // other result is merged directly, each one starting where the previous one ended.
        var attack = result as PincerAttack;
        var hp = result as SetCharacterHp;

        if (attack != null)
        {
          var shot = new PincerAttackShot(attack.AttackResults, trigger);
          duration = Merge(shot, duration);
        }
        else if (hp == null)
        {
          duration = Merge(result, duel, duration);
        }
      }
    }
  }
}
