/*
 * Reads the current user's duel drop reward table for a duel type from the server data module and
 * summarizes it as item counts per rarity. Null comes back when the duel type is not
 * drop-eligible, the module or user is missing, or the type has no entry. CreateDropRewardCount
 * turns that null into all-zero counts.
 */
using EvtaRel;
using EvtaRel.Duel;
using ClientMV.Protocol;
using SELRINOR.Network;
using Melvezo;
using DuelType = EvtaRel.Duel.DuelType;

namespace ClientMV
{
	internal class DropRewardHelper
	{
		public static DictionaryField<CardRarity, System.Collections.Generic.List<DuelDropRewardItem>> GetDropRewardData(DuelType duelType)
		{
			if (IsDropRewardAvailable(duelType) == false) { return null; }

			var serverData = GameSystem.FindModule<ServerDataModule>();
			if (serverData == null) { return null; }

			var user = serverData.User;
			if (user == null) { return null; }

			// The reward table is keyed by the duel type's enum name.
			var stages = user.DuelDropReward.ReadByKey(duelType.ToString());
			if (stages == null) { return null; }

			return stages.rewards;
		}

		public static bool IsDropRewardAvailable(DuelType duelType)
		{
			switch (duelType)
			{
				case DuelType.RandomPVP: case DuelType.FriendPVP:
				case DuelType.RankingPVP: case DuelType.SpecialMission:
				case DuelType.CampaignStage: case DuelType.OriginalStory: case DuelType.Trial: case DuelType.Challenge:
				case DuelType.RankingPVE: case DuelType.BlitzPVE: case DuelType.BlitzServerPVE: case DuelType.BlitzPVP:
				case DuelType.Infinity: case DuelType.LabArena: case DuelType.Elimination:
					return true;

				// PVE and ServerPVE are excluded by name, and any type not listed also falls to
				// false.
				case DuelType.PVE: case DuelType.ServerPVE:
					return false;
				
				default:
					return false;
			}
		}

		public static DropRewardCount CreateDropRewardCount(DuelType duelType)
		{
			DictionaryField<CardRarity, System.Collections.Generic.List<DuelDropRewardItem>> dropRewardData = GetDropRewardData(duelType);
			// Each count is the length of that rarity's item list, or 0 when the rarity is absent.
			// For example, only Common with 3 items and Rare with 1 gives (3, 0, 1, 0, 0).
			return (dropRewardData != null) ?
				new DropRewardCount(
					dropRewardData.ContainsKey(CardRarity.Common) ? dropRewardData[CardRarity.Common].Count : 0,
					dropRewardData.ContainsKey(CardRarity.Uncommon) ? dropRewardData[CardRarity.Uncommon].Count : 0,
					dropRewardData.ContainsKey(CardRarity.Rare) ? dropRewardData[CardRarity.Rare].Count : 0,
					dropRewardData.ContainsKey(CardRarity.Epic) ? dropRewardData[CardRarity.Epic].Count : 0,
					dropRewardData.ContainsKey(CardRarity.Legendary) ? dropRewardData[CardRarity.Legendary].Count : 0) :
				new DropRewardCount(0, 0, 0, 0, 0);
		}
	}
}
