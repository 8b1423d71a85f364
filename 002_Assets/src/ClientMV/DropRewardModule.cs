/*
 * Holds one duel's drop rewards and turns a dropped card's rarity and order into the gold,
 * experience or card rarity to show. Initialize has to run first. It records which names from the
 * opponent's deck may drop as self cards and stores a copy of the user's reward table for the duel
 * type; a null table makes every lookup return null.
 */
using EvtaRel.Duel;
using System.Collections.Generic;
using EvtaRel;
using System.Linq;
using static ClientMV.Data.DB;

namespace ClientMV
{
	internal class DropRewardModule : Melvezo.Module
	{
		private Dictionary<CardRarity, List<DuelDropRewardItem>> dropRewards;
		private List<string> droppableSelfCardList;

		public void Initialize(Duel duel)
		{
			SetDroppableSelfCardList(duel);

			var droppedRewards = DropRewardHelper.GetDropRewardData(duel.DuelType);
			dropRewards = (droppedRewards == null) ? null : CopyCollection.Copy(droppedRewards);
		}

		public DropRewardPresentationData CreateDropRewardPresentationData(
			string cardName,
			CardRarity rarity,
			int order)
		{
			var item = GetDropRewardItem(rarity, order);
			if (item == null) { return null; }

			var isSelfDrop = droppableSelfCardList.Contains(CardDataRepository.GetBaseCardData(cardName).name);
			// A Self drop for a card outside the droppable list falls back to the item's gold and
			// shows no card.
			if (item.DropType == DuelDropType.Self && isSelfDrop == false)
			{
				return new DropRewardPresentationData
				{
					Gold = item.Gold,
					Exp = 0,
					DropCardRarity = null,
				};
			}

			return new DropRewardPresentationData
			{
				Gold = (item.DropType == DuelDropType.Gold) ? item.Gold : 0,
				Exp = (item.DropType == DuelDropType.Exp) ? item.Exp : 0,
				DropCardRarity =
					(item.DropType == DuelDropType.Legendary) ? CardRarity.Legendary :
					(item.DropType == DuelDropType.Random || item.DropType == DuelDropType.Self) ? rarity : null,
			};
		}

		private void SetDroppableSelfCardList(Duel duel)
		{
			droppableSelfCardList = new List<string>();
			var cardListOfOpponentPlayerDeck = duel.OpponentPlayer.GetDeck().Cards.Select(cardDesc => cardDesc.Name);
			foreach (var cardName in cardListOfOpponentPlayerDeck)
			{
				// Cards whose base data has generateBan set are left out of the self-drop list.
				var isGeneratedByEvilCorpCard = CardDataRepository.GetBaseCardData(cardName).generateBan;
				if (isGeneratedByEvilCorpCard == false)
				{
				 	droppableSelfCardList.Add(cardName);
				}
			}
		}

		private DuelDropRewardItem GetDropRewardItem(CardRarity rarity, int order)
		{
			if (dropRewards == null) { return null; }
			if (dropRewards.ContainsKey(rarity) == false) { return null; }
			// order is 1-based. With 2 items, order 2 reads index 1 and order 3 returns null.
			if (dropRewards[rarity].Count < order) { return null; }
			return dropRewards[rarity][order - 1];
		}
	}
}
