/*
 * Debug action that creates a card by name and puts it straight into the player's hand. The id
 * always comes from GetNextTokenId, and the cost comes from the factory's card data. The card is
 * registered either as a token or into the deck. Registration is queued ahead of AddHandCard,
 * which refers to the same id.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;
using Sirenix.OdinInspector;

namespace EvtaRel.Duel.Action
{
	public class AddHandCardScript : DuelActionBase
	{
		[JsonProperty]
		private readonly string cardName;

		[JsonProperty]
		private readonly int level;

        [JsonProperty]
        private readonly bool isToken;

        public AddHandCardScript(PlayerNo playerNo, string cardName, int level = 1, bool isToken = true) : base(playerNo)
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

			int cardId = duel.GetNextTokenId(this.playerNo);

			var cardData = duel.CardFactory.GetCardData(this.cardName);

			// The trailing flags are fixed, so only name, id, level, owner and cost vary between
			// calls.
			var cardDesc = new CardDesc(this.cardName, cardId, this.level, this.playerNo, cardData.cost, true, false, false);

            if (isToken)
            {
                executions.Add(new RegisterTokenCard(this.playerNo, cardDesc));
            }
            else
            {
                executions.Add(new RegisterCardToDeckScript(this.playerNo, cardDesc));
            }

            executions.Add(new AddHandCard(this.playerNo, cardId));

            return executions;
        }
	}
}
