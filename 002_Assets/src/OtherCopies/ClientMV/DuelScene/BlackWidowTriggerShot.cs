/*
 * Two trigger shots that each queue a start effect and one card-specific message at the opening
 * time, carrying the board, the shard counts and an on-screen projectile record. The first shot's
 * length is just the trigger's own duration. The second also merges each execution result in turn,
 * chaining their start times from a timing value.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using ClientMV.UI.Popup;
using EvtaRel.Duel.Execution;

namespace ClientMV.DuelScene
{
  public class BlackWidowTriggerShot : TriggerShotBase
  {
    public BlackWidowTriggerShot(TriggerPresentationData trigger, Slot from, bool isMyPlayer, ClientMV.UI.BattlefieldBoard battlefieldBoard, int shardCount, int changeShardCount, bool isBattleLineAttack)
      : base(trigger)
    {
      // Looked up with the on-screen type and false; the same record is passed to the message for
      // its projectile.
      var projectileData = ClientMV.Data.DB.PresentationDataRepository.Data.ProjectileData.GetData(ProjectileType.OnScreen, false);

      messages.Add(duration, new TriggerStartEffect
      {
        From = from,
        Trigger = trigger,
      });

      messages.Add(duration, new BlackWidowTriggerMessage
      {
        From =                from,
        IsMyPlayer =          isMyPlayer,
        BattlefieldBoard =    battlefieldBoard,
        ShardCount =          shardCount,
        ChangeShardCount =    changeShardCount,
        IsBattleLineAttack =  isBattleLineAttack,
        Trigger =             trigger,
        ProjectileData =      projectileData,
      });

      duration += trigger.Duration;
    }
  }

  /// <summary>
  /// Derives from UnrolledShotBase, whose Merge is used below to fold execution results into this
  /// shot.
  /// </summary>
  public class JessicaJonesTriggerShot : UnrolledShotBase
  {
    public JessicaJonesTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets, bool isMyPlayer, ClientMV.UI.BattlefieldBoard battlefieldBoard, int shardCount, int changeShardCount, bool isBattleLineAttack, TriggerExecution execution, EvtaRel.Duel.Duel duel) : base(trigger)
    {
      var timing = trigger.TriggerTiming;
      var projectileData = ClientMV.Data.DB.PresentationDataRepository.Data.ProjectileData.GetData(ProjectileType.OnScreen, false);

      messages.Add(duration, new TriggerStartEffect
      {
        From = from,
        Trigger = trigger,
      });

      messages.Add(duration, new JessicaJonesTriggerMessage
      {
        From = from,
        IsMyPlayer = isMyPlayer,
        BattlefieldBoard = battlefieldBoard,
        ShardCount = shardCount,
        ChangeShardCount = changeShardCount,
        IsBattleLineAttack = isBattleLineAttack,
        Trigger = trigger,
        ProjectileData = projectileData,
        Targets = targets,
      });

      // Results are chained from this offset rather than from duration: each Merge returns the
      // time at which the next result starts.
      float sinceTime = timing["ResourceDisappearTime"];

      foreach (var result in execution.Executions)
      {
        sinceTime = Merge(result, duel, sinceTime);
      }

      // The shot's length stays trigger.Duration wherever the merged results end.
      duration += trigger.Duration;
    }
  }
}
