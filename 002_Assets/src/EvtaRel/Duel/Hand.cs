/*
 * Hand zone that also stores the size a draw fills it up to, starting at
 * DuelConstant.InitialMaxHandAfterDraw; Clone copies that limit and the id order onto the given
 * deck and token list.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

namespace EvtaRel.Duel
{
	public class Hand : CardContainer
	{
		public Hand(Deck deck, List<CardDesc> tokenCardList)
			: base(deck, tokenCardList)
		{
			MaxHandAfterDraw = DuelConstant.InitialMaxHandAfterDraw;
		}

		[JsonProperty]
		public int MaxHandAfterDraw { get; set; }

		public Hand Clone(Deck deck, List<CardDesc> tokenCardList)
		{
			Hand cloned = new Hand(deck,tokenCardList)
			{
				MaxHandAfterDraw = MaxHandAfterDraw,
			};
			foreach (var cardId in CardIdList)
			{
				cloned.AddCard(cardId);
			}
			return cloned;
		}
	}
}
