/*
 * Removes one card with a given name from the player. It searches the hand, then the library, then
 * the used zone, and stops at the first zone that has the card. The result holds one removal
 * execution, or is empty when no zone has the card.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Action
{
	public class RemoveCardScript : DuelScriptActionBase
	{
		[JsonProperty]
		private readonly string cardName;

		public RemoveCardScript(PlayerNo playerNo, string cardName) : base(playerNo)
		{
			this.cardName = cardName;
		}

		public override List<IExecution> Process(Duel duel)
		{
			List<IExecution> retExecutions = new List<IExecution>();

			Player currentPlayer = duel.GetPlayer(playerNo);
			CardDesc foundCard = currentPlayer.GetHand().FindCardByName(cardName);
			if (foundCard != null)
			{
				// Only the single card that FindCardByName returns is removed, even if the zone
				// holds several copies.
				retExecutions.Add(new RemoveHandCard(playerNo, new List<int> { foundCard.CardId }));
				return retExecutions;
			}

			foundCard = currentPlayer.GetLibrary().FindCardByName(cardName);
			if (foundCard != null)
			{
				retExecutions.Add(new RemoveLibraryCard(playerNo, foundCard.CardId, false));
				return retExecutions;
			}

			foundCard = currentPlayer.GetUsedZone().FindCardByName(cardName);
			if (foundCard != null)
			{
				retExecutions.Add(new RemoveUsedZoneCard(playerNo, foundCard.CardId));
				return retExecutions;
			}

			return retExecutions;
		}
	}
}
