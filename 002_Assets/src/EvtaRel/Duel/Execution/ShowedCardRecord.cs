/*
 * Records the level of a shown card in the player's ShowedCardRecords, keyed by card name.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution {
    public class ShowedCardRecord : ExecutionBase {

        [JsonProperty]
        private readonly PlayerNo playerNo;

        [JsonProperty]
        private readonly string cardName;

        [JsonProperty]
        private readonly int level;

        [JsonConstructor]
        public ShowedCardRecord(PlayerNo playerNo, string cardName, int level) {
            this.playerNo = playerNo;
            this.cardName = cardName;
            this.level = level;
        }

        public override void Execute(Duel duel) {
            var player = duel.GetPlayer(playerNo);
            // Only the first record per card name is kept. Showing card X at level 1 and then
            // level 3 leaves 1 stored.
            if (!player.ShowedCardRecords.ContainsKey(cardName)) {
                player.ShowedCardRecords.Add(cardName, level);
            }
        }
    }
}
