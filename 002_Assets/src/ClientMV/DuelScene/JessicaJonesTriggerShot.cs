/*
 * Queues a start effect and a Jessica Jones message that carries board, shard, projectile and
 * target data. It then replays each execution inside the trigger, starting from
 * ResourceDisappearTime. Each Merge returns the time after the execution it placed, and that time
 * is fed into the next call, so the executions play one after another. The shot's own length still
 * comes from trigger.Duration.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using ClientMV.UI;

namespace ClientMV.DuelScene
{
    using static ClientMV.Data.DB;
    public class JessicaJonesTriggerMessage : TriggerPresentationMessageBase
    {
        /// <summary>
        /// True when the trigger belongs to the local player; the presentation uses it together
        /// with BattlefieldBoard.
        /// </summary>
        public bool IsMyPlayer;
        public BattlefieldBoard BattlefieldBoard;
        public int ShardCount;
        /// <summary>
        /// Amount the shard count changes by, alongside the ShardCount value.
        /// </summary>
        public int ChangeShardCount;
        public bool IsBattleLineAttack;
        public ProjectileBaseData ProjectileData;
    }

    /// <summary>
    /// Derives from UnrolledShotBase, unlike most trigger shots here, and merges the trigger's
    /// inner executions itself.
    /// </summary>
    public class JessicaJonesTriggerShot : UnrolledShotBase
    {
        public JessicaJonesTriggerShot(ClientMV.Data.TriggerPresentationData trigger, Slot from, System.Collections.Generic.List<Slot> targets, bool isMyPlayer, BattlefieldBoard battlefieldBoard,
            int shardCount, int changeShardCount, bool isBattleLineAttack, EvtaRel.Duel.Execution.TriggerExecution execution, EvtaRel.Duel.Duel duel)
            : base(trigger)
        {
            var timings = trigger.TriggerTiming;
            var projectileData = PresentationDataRepository.Data.ProjectileData.GetData(ClientMV.Data.ProjectileType.OnScreen);

            messages.Add(duration, new TriggerStartEffect { From = from, Trigger = trigger });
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
                Targets = targets
            });

            // The first execution is placed at ResourceDisappearTime rather than at the current
            // duration.
            var timing = timings["ResourceDisappearTime"];
            foreach (var factor in execution.Executions)
            {
                // Reassigning timing chains the executions: for example, an execution that takes
                // 0.4 and starts at 1.0 makes the next one start at 1.4.
                timing = Merge(factor, duel, timing);
            }

            // Extended by the configured trigger duration, independent of where the chained
            // executions ended.
            duration += trigger.Duration;
        }
    }
}
