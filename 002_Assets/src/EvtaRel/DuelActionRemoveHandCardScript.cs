/*
 * Debug action that discards one card with the given name from the acting player's hand.
 */
using EvtaRel.Duel.Action;
using EvtaRel.Duel.Execution;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace EvtaRel
{
    public class RemoveHandCardScript : DuelActionBase
    {
        [JsonProperty] private readonly string cardName;

        public RemoveHandCardScript(PlayerNo playerNo, string cardName) : base(playerNo)
        {
            this.cardName = cardName;
        }

        /// <summary>
        /// Duel.Duel is spelled out because, inside namespace EvtaRel, the name Duel binds to the
        /// EvtaRel.Duel namespace.
        /// </summary>
        public override bool Validate(Duel.Duel duel)
        {
            if (!duel.IsDebugUsable)
            {
                return false;
            }

            var cardList = duel.GetPlayer(playerNo).GetHand().GetCardList();

            // Names are compared with string.Equals, an exact, case-sensitive match.
            return cardList.Exists(card => card.Name.Equals(cardName));
        }

        public override List<IExecution> Process(Duel.Duel duel)
        {
            var executions = new List<IExecution>();

            // Process relies on Validate having found such a card; the result is dereferenced
            // without a null check.
            var cardDesc = duel.GetPlayer(playerNo).GetHand().FindCardByName(cardName);

            executions.Add(new DiscardCard(playerNo, new List<int>{cardDesc.CardId}, false));

            return executions;
        }
    }
}
