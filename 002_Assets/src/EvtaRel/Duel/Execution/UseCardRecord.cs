/*
 * Logs a card use against a player's records. Execute adds one use under key and under key plus
 * "_CardId", both tagged with the card name. Then, if the card factory knows the name, it
 * increments counters for the card's type, rarity, cost, season and name, plus its synergy team
 * when one exists. An unknown card name still gets the first two use records.
 */
using EvtaRel.Duel;
using EvtaRel.Data;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace EvtaRel.Duel.Execution
{
    public class UseCardRecord : ExecutionBase
    {
        [JsonProperty]
        private readonly PlayerNo playerNo;

        [JsonProperty]
        private readonly string key;

        [JsonProperty]
        private readonly string cardName;

        [JsonConstructor]
        public UseCardRecord(PlayerNo playerNo, string key, string cardName)
        {
            this.playerNo = playerNo;
            this.key = key;
            this.cardName = cardName;
        }

        public override void Execute(Duel duel)
        {
            var player = duel.GetPlayer(playerNo);

            // Each call records a count of 1 through single-element key and name lists.
            player.UseCardRecords.Record(new List<string>() { key }, new List<string>() { cardName }, 1);
            player.UseCardRecords.Record(new List<string>() { key + "_CardId" }, new List<string>() { cardName }, 1);

            CardData cardData = duel.CardFactory.GetCardData(cardName);
            if (cardData != null)
            {
                // Enum and numeric fields become keys through ToString, so a card of cost 3 is
                // counted under "3".
                player.Records.Increase(ObjectiveType.UseCardType, cardData.cardType.ToString(), 1);
                player.Records.Increase(ObjectiveType.UseCardRarity, cardData.rarity.ToString(), 1);
                player.Records.Increase(ObjectiveType.UseCardCost, cardData.cost.ToString(), 1);
                player.Records.Increase(ObjectiveType.UseCardSeason, cardData.season, 1);
                player.Records.Increase(ObjectiveType.UseCardName, cardData.name, 1);

                // The synergy lookup is by card name; a card with no team is not counted for
                // UseCardSynergy.
                var synergyData = duel.SynergyTable.GetSynergyTeamByCharacter(cardData.name);
                if (synergyData != null)
                {
                    player.Records.Increase(ObjectiveType.UseCardSynergy, synergyData.Name, 1);
                }
            }
        }
    }
}
