/*
 * Holds the full state used to restore a duel as one execution record: both players' snapshots,
 * the battlefield snapshot and the duel-progress values. Each is a readonly field marked with
 * JsonProperty so that Newtonsoft.Json includes it.
 */
using EvtaRel.Duel.Execution;
using EvtaRel.Snapshot;
using Newtonsoft.Json;

namespace EvtaRel.Duel
{
    /// <summary>
    /// プレイヤーのスナップショットを復元する実行情報
    /// </summary>
    public class RecoverSnapshot : ExecutionBase
    {
        /// <summary>
        /// 自分のプレイヤースナップショット
        /// </summary>
        [JsonProperty]
        public readonly PlayerSnapshotResult MyPlayerSnapshotResult;

        /// <summary>
        /// 相手のプレイヤースナップショット
        /// </summary>
        [JsonProperty]
        public readonly PlayerSnapshotResult OpponentPlayerSnapshotResult;

        /// <summary>
        /// バトルフィールドスナップショット
        /// </summary>
        [JsonProperty]
        public readonly BattlefieldSnapshotResult BattlefieldSnapshotResult;

        /// <summary>
        /// デュエル進行に必要なものスナップショット
        /// </summary>
        [JsonProperty]
        public readonly DuelValueSnapshotResult DuelValueSnapshotResult;

        /// <summary>
        /// The constructor is the only place the readonly fields can be set, and it stores each
        /// argument as given without null checks.
        /// </summary>
        public RecoverSnapshot(
            PlayerSnapshotResult myPlayerSnapshotResult,
            PlayerSnapshotResult opponentPlayerSnapshotResult,
            BattlefieldSnapshotResult battlefieldSnapshotResult,
            DuelValueSnapshotResult duelValueSnapshotResult)
        {
            // Both player parameters share one type, so passing them in swapped order still
            // compiles.
            MyPlayerSnapshotResult = myPlayerSnapshotResult;
            OpponentPlayerSnapshotResult = opponentPlayerSnapshotResult;
            BattlefieldSnapshotResult = battlefieldSnapshotResult;
            DuelValueSnapshotResult = duelValueSnapshotResult;
        }
    }
}
