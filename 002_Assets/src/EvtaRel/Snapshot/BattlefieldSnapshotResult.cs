/*
 * Holds a whole battlefield snapshot. The constructor wraps each side's player number and
 * slot-to-character map in a BattlefieldSideSnapshotResult, and keeps the cosmic cube slots
 * alongside them.
 */
using EvtaRel.Duel;
using Melvezo;
using Newtonsoft.Json;

namespace EvtaRel.Snapshot
{
    /// <summary>
    /// 復元するバトルフィールド (自分側、相手側、コズミックキューブのあるスロットとそのレベル)
    /// </summary>
    public class BattlefieldSnapshotResult
    {
        [JsonProperty]
        public readonly BattlefieldSideSnapshotResult mySideResult;
        [JsonProperty]
        public readonly BattlefieldSideSnapshotResult opponentSideResult;
        /// <summary>
        /// Maps each slot that holds a cosmic cube to that cube's level.
        /// </summary>
        [JsonProperty]
        public readonly EnumDictionary<SlotEnum, int> cosmicCubSlots;

        public BattlefieldSnapshotResult(PlayerNo myPlayerNo, EnumDictionary<SlotEnum, Character> mySideCharacters,
            PlayerNo opponentPlayerNo, EnumDictionary<SlotEnum, Character> opponentSideCharacters,
            EnumDictionary<SlotEnum, int> cosmicCubSlots)
        {
            // Which side counts as mine is whatever the caller passes; nothing here compares the
            // two player numbers.
            mySideResult = new BattlefieldSideSnapshotResult(myPlayerNo, mySideCharacters);
            opponentSideResult = new BattlefieldSideSnapshotResult(opponentPlayerNo, opponentSideCharacters);
            this.cosmicCubSlots = cosmicCubSlots;
        }
    }
}
