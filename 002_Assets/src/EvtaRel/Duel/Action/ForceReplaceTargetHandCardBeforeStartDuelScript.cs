/*
 * Debug action that resolves card names against the player's deck and emits one
 * ForceReplaceTargetHandCardScript execution with the resulting ids.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Action
{
    public class ForceReplaceTargetHandCardBeforeStartDuelScript : DuelActionBase
    {

        [JsonProperty] private readonly List<string> cardList;

        public ForceReplaceTargetHandCardBeforeStartDuelScript(PlayerNo playerNo, List<string> cardList) : base(playerNo)
        {
            this.cardList = cardList;
        }

        public override bool Validate(Duel duel)
        {
            return duel.IsDebugUsable;
        }

        public override List<IExecution> Process(Duel duel)
        {
            var ret = new List<IExecution>();

            // Searches the deck rather than the library, unlike
            // ForceAddCardToHandBeforeStartDuelScript.
            var deck = duel.GetPlayer(playerNo).GetDeck();
            var cardIdList = new List<int>();
            foreach (var cardName in cardList)
            {
                // Unmatched names are skipped, and the found ids keep the order of cardList.
                var cardDesc = deck.FindCard(cardName);
                if (cardDesc != null)
                {
                    cardIdList.Add(cardDesc.CardId);
                }
            }

            // Added even when the id list is empty.
            ret.Add(new ForceReplaceTargetHandCardScript(playerNo, cardIdList));

            return ret;
        }
    }
}
