/*
 * Holds one side of a battlefield snapshot: which player owns it and which character sits in each
 * slot. The fields are readonly and are set only through the constructor.
 */
using EvtaRel.Duel;
using Melvezo;
using Newtonsoft.Json;

namespace EvtaRel.Snapshot
{
    /// <summary>
    /// 復元するバトルフィールドの片側 (プレイヤーとスロットごとのキャラクター)
    /// </summary>
    public class BattlefieldSideSnapshotResult
    {
        [JsonProperty]
        public readonly PlayerNo playerNo;
        [JsonProperty]
        public readonly EnumDictionary<SlotEnum, Character> characters;

        public BattlefieldSideSnapshotResult(PlayerNo playerNo, EnumDictionary<SlotEnum, Character> characters)
        {
            this.playerNo = playerNo;
            this.characters = characters;
        }
    }
}
