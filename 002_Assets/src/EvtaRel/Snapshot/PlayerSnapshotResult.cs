/*
 * Holds one player's state to restore: player number, HP, damage taken, hand, number of cards left
 * to draw and the used zone, all fixed at construction.
 */
using EvtaRel.Duel;
using Newtonsoft.Json;

namespace EvtaRel.Snapshot
{
    /// <summary>
    /// 復元するプレイヤーの状態 (HP、受けたダメージ、手札、引くカードの数、使用済みゾーン)
    /// </summary>
    public class PlayerSnapshotResult
    {
        [JsonProperty]
        public readonly PlayerNo playerNo;
        [JsonProperty]
        public readonly int playerHP;
        [JsonProperty]
        public readonly int damage;
        [JsonProperty]
        public readonly Hand hand;
        /// <summary>
        /// Only the count of remaining draw cards is kept, not the cards themselves.
        /// </summary>
        [JsonProperty]
        public readonly int libraryCount;
        [JsonProperty]
        public readonly UsedZone usedZone;

        public PlayerSnapshotResult(PlayerNo playerNo, int playerHP, int damage, Hand hand, int libraryCount, UsedZone usedZone)
        {
            this.playerNo = playerNo;
            this.playerHP = playerHP;
            this.damage = damage;
            this.hand = hand;
            this.libraryCount = libraryCount;
            this.usedZone = usedZone;
        }
    }
}
