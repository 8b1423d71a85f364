/*
 * Debug-only action that creates a new card from its name and puts it into the player's library.
 * It registers the card either as a token or as a deck card, then queues the move into the library
 * by id.
 */
namespace EvtaRel.Duel.Action
{
	using System;
	using System.Collections.Generic;
	using EvtaRel.Data;
	using EvtaRel.Duel.Execution;
	using Newtonsoft.Json;

    public class AddCardToLibraryScript : DuelActionBase
    {
        [JsonProperty]
        private readonly string cardName;
        [JsonProperty]
        private readonly int level;
		[JsonProperty]
        private readonly bool isToken;

        public AddCardToLibraryScript(PlayerNo playerNo, string cardName, int level = 1, bool isToken = false)
            : base(playerNo)
        {
            this.cardName = cardName;
            this.level = level;
            this.isToken = isToken;
        }

        public override bool Validate(Duel duel)
        {
            return duel.IsDebugUsable;
        }

        public override List<IExecution> Process(Duel duel)
        {
            var executions = new List<IExecution>();

            // Token and non-token cards alike take their id from GetNextTokenId.
            var cardId = duel.GetNextTokenId(playerNo);
            
            var cardData = duel.CardFactory.GetCardData(cardName);
            // The cost comes from the card data looked up by name. Level defaults to 1 when the
            // caller omits it.
            var cardDesc = new CardDesc(cardName, cardId, level, playerNo, cardData.cost, isToken);
            // Registration is queued before AddCardToLibrary, because that execution refers to the
            // new card only by cardId.
            if (isToken)
            {
                executions.Add(new RegisterTokenCard(playerNo, cardDesc));
            }
            else
            {
                executions.Add(new RegisterCardToDeckScript(playerNo, cardDesc));
            }
            executions.Add(new AddCardToLibrary(playerNo, cardId));

            return executions;
        }
    }
}
