/*
 * Schedules the Black Widow trigger as a start effect plus one message carrying board, shard and
 * projectile details. The shot is then held open for the trigger's configured duration.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using ClientMV.UI;

namespace ClientMV.DuelScene
{
    using static ClientMV.Data.DB;
    /// <summary>
    /// Message payload read by the Black Widow presentation; it carries both the current shard
    /// count and the amount it changes by.
    /// </summary>
    public class BlackWidowTriggerMessage : TriggerPresentationMessageBase
    {
        public bool IsMyPlayer;
        public BattlefieldBoard BattlefieldBoard;
        public int ShardCount;
        public int ChangeShardCount;
        public bool IsBattleLineAttack;
        /// <summary>
        /// Looked up once per shot for the on-screen projectile type.
        /// </summary>
        public ProjectileBaseData ProjectileData;
    }

    public class BlackWidowTriggerShot : TriggerShotBase
    {
        public BlackWidowTriggerShot(ClientMV.Data.TriggerPresentationData trigger, Slot from, bool isMyPlayer, BattlefieldBoard battlefieldBoard,
            int shardCount, int changeShardCount, bool isBattleLineAttack)
            : base(trigger)
        {
            // Fetched from the shared presentation repository before the messages are built, so
            // both messages are queued with a ready projectile entry.
            var projectileData = PresentationDataRepository.Data.ProjectileData.GetData(ProjectileType.OnScreen);
            messages.Add(duration, new TriggerStartEffect { From = from, Trigger = trigger });
            // Queued at the same time key as the start effect, so both begin together.
            messages.Add(duration, new BlackWidowTriggerMessage
            {
                From = from,
                IsMyPlayer = isMyPlayer,
                BattlefieldBoard = battlefieldBoard,
                ShardCount = shardCount,
                ChangeShardCount = changeShardCount,
                IsBattleLineAttack = isBattleLineAttack,
                Trigger = trigger,
                ProjectileData = projectileData
            });
            // The shot's length is taken directly from the trigger data, not derived from any
            // per-target count.
            duration += trigger.Duration;
        }
    }
}
