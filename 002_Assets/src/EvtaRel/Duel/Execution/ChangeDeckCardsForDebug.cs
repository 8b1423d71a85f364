/*
 * Debug execution that overwrites one player's deck card data. Execute finds the player by the
 * stored number and passes the duel, that number, the card list and the start ID to
 * Player.ChangeCardInfo.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    internal class ChangeDeckCardsForDebug : ExecutionBase
    {
        [JsonProperty]
        private readonly PlayerNo playerNo;

        [JsonProperty]
        private readonly List<CardInfo> cardInfos;

        [JsonProperty]
        private readonly int startId;

        [JsonConstructor]
        public ChangeDeckCardsForDebug(PlayerNo playerNo, List<CardInfo> cardInfos, int startId)
        {
            this.playerNo = playerNo;
            this.cardInfos = cardInfos;
            this.startId = startId;
        }

        public override void Execute(Duel duel)
        {
            Player player = duel.GetPlayer(this.playerNo);
            player.ChangeCardInfo(duel, playerNo, cardInfos, startId);
        }
    }
}
