/*
 * Replaces a player's library with the card descriptions for a list of card ids, keeping the
 * list's order.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution {
    public class SetPlayerLibrary : ExecutionBase {
        [JsonProperty]
        private readonly PlayerNo playerNo;
        [JsonProperty]
        private readonly List<int> cardIdList;

        [JsonConstructor]
        public SetPlayerLibrary(PlayerNo playerNo, List<int> cardIdList) {
            this.playerNo = playerNo;
            this.cardIdList = cardIdList;
        }
        public override void Execute(Duel duel) {
            var player = duel.GetPlayer(playerNo);
            // Each id is mapped through duel.FindCardDesc. A null cardIdList makes Select throw
            // ArgumentNullException.
            var library = cardIdList.Select(duel.FindCardDesc).ToList();
            player.SetLibrary(library);
        }
    }
}
