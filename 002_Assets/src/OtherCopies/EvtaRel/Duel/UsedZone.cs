/*
 * Zone for cards that have been used, with nothing beyond the base container except Clone, which
 * copies its id order onto the given deck and token list.
 */
using System.Collections.Generic;

namespace EvtaRel.Duel
{
	public class UsedZone : CardContainer
	{
		public UsedZone(Deck deck, List<CardDesc> tokenCardList)
			: base(deck, tokenCardList)
		{
		}

		public UsedZone Clone(Deck deck, List<CardDesc> tokenCardList)
		{
			UsedZone cloned = new UsedZone(deck, tokenCardList);

			cloned.CardIdList.AddRange(CardIdList);
			return cloned;
		}
	}
}
