/*
 * Turns two penalty table rows, one keyed by the player's arena tier and one keyed by the current
 * win count as a string, into leader HP, opponent resource, opponent stat and opponent deck
 * adjustments. Initialize must run before any other method, because each of them indexes both
 * tables with the static tier and winningStreak that it caches. Both tables must hold those keys.
 */
using UnityEngine;
using static ClientMV.Data.DB;
using EvtaRel;
using EvtaRel.Data;
using System.Collections.Generic;
using ArenaModule = ClientMV.ChallengeModule;

namespace ClientMV
{
	public static class AdvancedArenaPenaltyCalculator
	{
		static string tier;
		static int winningStreak;

		public static void Initialize()
		{
			var arneaModule = Melvezo.GameSystem.FindModule<ArenaModule>();
			tier = arneaModule.MyTier;
			// A null tier from the module becomes "None", so it can still serve as a key into the
			// rank table.
			if(tier == null)
			{
				tier = "None";
			}
			// Each lookup turns this into a string key, so a count of 3 reads the row "3".
			winningStreak = arneaModule.GetWinCount();
		}

		/// <summary>
		/// Scales hp by both percentages and rounds up. If either percentage is 0, it returns 1
		/// without scaling. Example: hp 7 with rank 50 and streak 80 gives ceil(7 × 0.5 × 0.8) =
		/// ceil(2.8) = 3.
		/// </summary>
		public static int CalculateMyLeaderHPPenalty(int hp)
		{
			if(AdvancedArenaDataRepository.penaltyRankData[tier].MyLeaderHp == 0
				|| AdvancedArenaDataRepository.penaltyWiningStreakData[winningStreak+""].MyLeaderHp == 0)
			{
				return 1;
			}
			float leaderHPByRank = AdvancedArenaDataRepository.penaltyRankData[tier].MyLeaderHp / 100f;
			float leaderHPByWinningStrak = AdvancedArenaDataRepository.penaltyWiningStreakData[winningStreak+""].MyLeaderHp / 100f;
			int leaderHP = Mathf.CeilToInt((hp * leaderHPByRank) * leaderHPByWinningStrak);
			// Keeps the result at 1 when the product comes to 0, for example when hp is 0.
			return leaderHP == 0 ? 1 : leaderHP;
		}

		public static int CalculateOpponentResource(int resource)
		{
			int resourcePenaltyByRank = AdvancedArenaDataRepository.penaltyRankData[tier].OpponentResource;
			int resourcePenaltyByWinningStreak = AdvancedArenaDataRepository.penaltyWiningStreakData[winningStreak+""].OpponentResource;
			// Adds both penalties to the base amount, for example 3 + 1 + 2 = 6.
			int minimumResource = resource + resourcePenaltyByRank + resourcePenaltyByWinningStreak;
			return minimumResource;
		}

		public static int CalculateOpponentATKHP()
		{
			int penaltyByRank = AdvancedArenaDataRepository.penaltyRankData[tier].OpponentATKHP;
			int penaltyByWinningStreak = AdvancedArenaDataRepository.penaltyWiningStreakData[winningStreak+""].OpponentATKHP;
			return penaltyByRank + penaltyByWinningStreak;
		}

		/// <summary>
		/// Raises the first cardCount cards of a sorted copy by upgradeCount levels, capped at each
		/// card's maxCardLevel, and writes the new levels back into deckInfo.Cards in place.
		/// cardCount must not exceed the deck size.
		/// </summary>
		public static void CalculateDeckUpgrade(DeckInfo deckInfo)
		{
			int cardCount = AdvancedArenaDataRepository.penaltyRankData[tier].OpponentCard
				+ AdvancedArenaDataRepository.penaltyWiningStreakData[winningStreak+""].OpponentCard;

			int upgradeCount = AdvancedArenaDataRepository.penaltyRankData[tier].OpponentCardUpgrade
				 + AdvancedArenaDataRepository.penaltyWiningStreakData[winningStreak+""].OpponentCardUpgrade;

			// Sorting a copy leaves the order of deckInfo.Cards unchanged.
			var cloneDeck = new List<CardInfo>();

			foreach(var card in deckInfo.Cards)
			{
				cloneDeck.Add(card);
			}

			// Cards whose level differs from their rarity's enhance-table count + 1 sort ahead of
			// cards at that level. Within each group, lower rarity comes first.
			cloneDeck.Sort((lv, rv)=>{
				var cardLeftData = CardDataRepository.GetCardData(lv.CardName);
				var cardRightData = CardDataRepository.GetCardData(rv.CardName);

				var enhanceTable = CardLevelEnhanceDataRepository.EnhanceTable;
				var suitableLevel = enhanceTable[cardLeftData.rarity].Count + 1;
				var rightSuitableLevel = enhanceTable[cardRightData.rarity].Count + 1;

				if((suitableLevel == lv.Level) != (rightSuitableLevel == rv.Level)) // 가장 큰 suitableLevel이 낮은 카드가 우선순위
				{
					return suitableLevel == lv.Level ? 1 : -1;
				}
				if(cardLeftData.rarity > cardRightData.rarity)
				{
					return 1;
				}
				if(cardLeftData.rarity < cardRightData.rarity)
				{
					return -1;
				}
				return 0;
			});

			for(int i = 0; i < cardCount; i++)
			{
				CardData cardData = CardDataRepository.GetCardData(cloneDeck[i].CardName);
				int maxLevel = cardData.maxCardLevel;
				int newLevel = Mathf.Min(cloneDeck[i].Level + upgradeCount, maxLevel);

				// Every deck entry with this name is replaced, each from cloneDeck[i].Level, so
				// duplicate cards all end up at the same new level.
				for(int j = 0; j < deckInfo.Cards.Count; j++)
				{
					CardInfo card = deckInfo.Cards[j];
					if(card.CardName == cloneDeck[i].CardName)
					{
						deckInfo.Cards[j] = new CardInfo(cardData.name, newLevel);
					}
				}
			}
		}
	}
}
