/*
 * Builds read-only row models for the arena ranking lists by combining a server ranker record with
 * cached profile data such as level, guild and title. Each factory method reads the tier icon from
 * a different repository for its arena mode and tags the row with the matching deck type. All
 * factories pass through one private constructor. Elimination entries are first turned into a
 * PVPRanker, with 0 as its last argument.
 */
using ClientMV.DeckEditor;
using EvtaRel;
using EvtaRel.Data;
using ClientMV.Protocol;
using Melvezo;
using SELRINOR.Network;
using DeckType = ClientMV.DeckEditor.DeckType;

namespace ClientMV.UI.RankingArena
{
	using static ClientMV.Data.DB;
	public class ArenaScrollData : IScrollItemData
	{
		public readonly int Rank;
		public readonly string TierName;
		public readonly string UserName;
		public readonly int UserLevel;
		public readonly DeckType DeckType;
		public readonly DeckInfo DeckInfo;
		public readonly string GuildName;
		public readonly int? GuildLevel;
		public readonly int Score;
		public readonly bool IsMyRank;
		public readonly string Icon;
		public readonly TitleName Title;

		private ArenaScrollData(PVPRanker data, UserCacheItem cacheItem, string icon, DeckType deckType)
		{
			Rank = data.rank;
			TierName = data.tier;
			UserName = data.userName;
			UserLevel = cacheItem.level;
			DeckType = deckType;
			DeckInfo = data.deck;
			GuildName = cacheItem.guildName;
			GuildLevel = cacheItem.guildLevel;
			Score = data.score;
			// A null raw title stays null, and the list item then hides its title group.
			Title = cacheItem.title == null ? null : TitleName.FromRawValue(cacheItem.title);

			var serverDataModule = GameSystem.FindModule<ServerDataModule>();
			// When ServerDataModule is not found, no row is marked as the player's own.
			IsMyRank = serverDataModule != null && UserName == serverDataModule.UserName;

			Icon = icon;
		}

		public static ArenaScrollData CreateRankingArenaScrollData(PVPRanker data, UserCacheItem cacheItem)
		{
			return new ArenaScrollData(data, cacheItem, CompetitiveArenaDataRepository.Find(data.tier).Icon, DeckType.Default);
		}

		public static ArenaScrollData CreateEliminationScrollData(EliminationUserInfo data, UserCacheItem cacheItem)
		{
			// The elimination win count and other fields are copied in argument order into a
			// PVPRanker, so one constructor serves every mode.
			var pvpRanker = new PVPRanker(data.rank, data.userId, data.userName, data.deck, data.tier, data.score, data.win, 0);
			return new ArenaScrollData(pvpRanker, cacheItem, EliminationTierDataRepository.GetTierData(data.tier).Icon, DeckType.Elimination);
		}

		public static ArenaScrollData CreateLabArenaScrollData(PVPRanker data, UserCacheItem cacheItem)
		{
			return new ArenaScrollData(data, cacheItem, PVPMainRuleLaboratoryDataRepository.Find(data.tier).Icon, DeckType.Laboratory_Arena);
		}

		public static ArenaScrollData CreateBlitzScrollData(PVPRanker data, UserCacheItem cacheItem)
		{
			return new ArenaScrollData(data, cacheItem, BlitzArenaDataRepository.Find(data.tier).Icon, DeckType.Blitz);
		}
	}
}
