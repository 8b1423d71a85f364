using System;
using System.Collections.Generic;
using System.Linq;
using ClientMV;
using ClientMV.Data;
using ClientMV.DuelScene;
using ClientMV.Presentation;
using ClientMV.Protocol;
using EvtaRel;
using EvtaRel.Data;
using EvtaRel.Duel;
using EvtaRel.Duel.Action;
using EvtaRel.Duel.AI;
using EvtaRel.Duel.Execution;
using GameServer;
using IxmeZa;
using Melvezo;
using Newtonsoft.Json.Linq;
using SELRINOR.Network;
using Tests.DuelScene;
using Tests.Network;
using Xunit;
using Assert = Xunit.Assert;
using DuelType = EvtaRel.Duel.DuelType;
using Leader = EvtaRel.Duel.Leader;

namespace Tests.Screens
{
	// A ranked duel against the server's AI ends (as StageFinishTest's stage duel): on the end presentation's
	// ShowDuelResultMessage the duel's module (RankingPVEModule, BlitzRankServerPVEModule) finishes it on the server
	// (RankingPVP.FinishDuel, BlitzPVP.FinishDuel), then DuelSceneEndModule switches to the rank (blitz) result, whose
	// scene module (RankResultSceneModule, BlitzResultSceneModule) shows the season record the finish changed: its tier
	// and tierScore. That module is not registered here: its reward presentation needs the scene's user profile view.
	[Collection("Engine")]
	public class RankedFinishTest
	{
		private class Listener : Module
		{
			public MVStateModule.SwitchToDuel Started;
			public MVStateModule.SwitchToRankResult Result;

			[Handler]
			private void On(MVStateModule.SwitchToPvP msg)
			{
				Started = msg;
			}

			/// <summary>
			/// Result is typed SwitchToRankResult; Play tells a blitz result apart only by its
			/// runtime type.
			/// </summary>
			[Handler]
			private void On(MVStateModule.SwitchToRankResult msg)
			{
				Result = msg;
			}
		}

		public RankedFinishTest()
		{
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
		}

		// The user, holding the deck, the arena's record and tiers, and the server's AI match of the duel type.
		internal static UserState User(DuelType type, string arena, PVPTierDataRepository tiers, string tier, int tierScore)
		{
			// Each deck is ten copies of one card.
			var opponentDeck = new DeckInfo("Loki", "LokiLaufeyson", Enumerable.Repeat(new CardInfo("LokiLaufeyson", 2), 10).ToList());
			var myDeck = new DeckInfo("Deck 1", "PlayerMale01", Enumerable.Repeat(new CardInfo("SpiderManPeterParker", 1), 10).ToList());
			// The user is Player1 with AI disabled; Player2 plays AIPractice, so the opponent is
			// the AI.
			var parameter = new DuelParameter(type, PlayerNo.Player1,
				new[] { new Leader("PlayerMale01", 1000, false), new Leader("LokiLaufeyson", 1000, false) },
				new[] { 1000, 1000 }, new[] { 1000, 1000 }, new[] { 3, 1 }, new[] { myDeck, opponentDeck },
				new[] { AIMode.Disable, AIMode.AIPractice }, new[] { new AIScore(), new AIScore() },
				0, new[] { 1, 1 }, 0, new List<int> { 60 }, false);
			// Only RankingPVE builds a plain Duel with the normal trigger table; every other type
			// builds a BlitzDuel with the blitz triggers.
			var duel = type == DuelType.RankingPVE
				? new EvtaRel.Duel.Duel(parameter, DB.CardDataRepository, DB.TriggerDataRepository, DB.SynergyDataRepository,
					new CardLevelEnhanceTable(DB.CardLevelEnhanceDataRepository.EnhanceTable), new TurnByCosmicFragmentTable(DB.CosmicFragmentDropRatioDataRepository.Table), new BattleConfigData(), null)
				: new BlitzDuel(parameter, DB.CardDataRepository, DB.BlitzTriggerDataRepository, DB.SynergyDataRepository,
					new CardLevelEnhanceTable(DB.CardLevelEnhanceDataRepository.EnhanceTable), new TurnByCosmicFragmentTable(DB.CosmicFragmentDropRatioDataRepository.Table), new BattleConfigData(), null);
			var user = new UserState(1, "alice", 3);
			user.AddCard("SpiderManPeterParker", 1);
			user.AddDeck("Deck 1", "PlayerMale01", myDeck.Cards.Select(c => c.CardName).ToList());
			// After one more win, this earlier 1 and 0 becomes count 2, win 2, lose 0 in the won
			// test.
			user.AddSeasonRecord(arena, tier, tierScore, 1, 0);
			// The tiers are copied from the client's table, so the server side moves tiers by the
			// same ScoreMax, LoseScore and StreakBonus.
			user.SetRankedTiers(arena, tiers.GetAllValues().Select(t => new UserState.RankedTier { Name = t.Name, ScoreMax = t.ScoreMax, LoseScore = t.LoseScore, StreakBonus = t.StreakBonus }).ToList());
			var opponent = new JObject { ["userId"] = 0, ["userName"] = "AI", ["userLevel"] = 1, ["deckInfo"] = JObject.FromObject(opponentDeck) };
			if (type == DuelType.RankingPVE)
			{
				user.AddRankingAIMatch(opponent, duel.Serialize());
			}
			else
			{
				// A blitz match also needs the blitz deck.
				user.WriteBlitzDeck("Blitz", "PlayerMale01", new List<string> { "SpiderManPeterParker" });
				user.AddBlitzAIMatch(opponent, duel.Serialize());
			}
			return user;
		}

		// Starts the rank duel (start: as the rank screen does; in a PvP-typed room the server's AI readies too), the AI gives up on the server (its executions come back to
		// the client's duel, whose end presentation sends the result); then the duel module's Finish is called again
		// finishes - 1 times. Returns whether the switch to the duel type's result screen shows a win and each later finish's result; shown: the season record the result screen reads (record).
		internal static List<bool?> Play(UserState user, DuelType type, Action start, int finishes, Func<SeasonRecordRow> record, out SeasonRecordRow shown, params IModule[] modules)
		{
			var server = new ServerDataModule();
			var got = new Listener();
			var results = new List<bool?>();
			var common = new IModule[] { server, new PlayerPrefsModule(), new CardModule(), new DeckModule(), new UserLevelDataModule(), new MailModule(), new RewardModule(),
				new HistoryModule(), new DuelSceneEndModule(), got };
			using (new DuelStartTest.SceneOnLoad())
			using (var net = new Connected(user, common.Concat(modules).Concat(new IModule[] { new MVSceneLoadModule(), new MVStateModule() }).ToArray()))
			{
				// Start only once the server data module holds the user document.
				net.PumpUntil(() => server.User != null);
				start();
				var module = DuelStartTest.Opened(net);
				// The give-up is added only after the client's duel has started.
				DuelStartTest.Frames(net, () => module.Duel.HasFlag(DuelFlag.DuelStarted));
				// the server's AI (or the PvP opponent) gives up in its room; its executions come back to the client and end the duel
				user.PVPDuelRoom().AddAction(net.Router, new DuelActionGiveUpDuel(PlayerNo.Player2).GetActionName(), Newtonsoft.Json.JsonConvert.SerializeObject(new DuelActionGiveUpDuel(PlayerNo.Player2)));
				DuelStartTest.Frames(net, () => got.Result != null);
				// True only for a win whose switch matches the duel type: a blitz result for a
				// blitz mode duel, otherwise the rank result.
				results.Add(got.Result.IsWin && got.Result is MVStateModule.SwitchToBlitzResult == type.IsBlitzMode());
				// Each later finish calls the module directly and adds true on success or false on
				// the failed callback.
				for (int i = 1; i < finishes; i++)
				{
					bool? done = null;
					module.Finish(PVPResult.Win, () => done = true, () => done = false);
					// done stays null until one of the two callbacks fires.
					net.PumpUntil(() => done != null);
					results.Add(done);
				}
				// Read while the connection is still open, after every finish.
				shown = record();
			}
			return results;
		}

		// The rank (blitz) screen's start: RankingManagerModule.Initiate, the AI match of a first tier player.
		private static List<bool?> PlayRanked(UserState user, DuelType type, int finishes, out SeasonRecordRow shown)
		{
			RankingManagerModule manager = type == DuelType.RankingPVE ? new DuelRankingManagerModule() : (RankingManagerModule)new BlitzDuelRankingManagerModule();
			return Play(user, type, () => manager.Initiate(() => Assert.Fail("StartAI failed")), finishes, manager.GetLastSeasonData, out shown, manager);
		}

		// A first tier player (the AI match) one point short of the tier's ScoreMax wins: the record counts the win and the
		// score passes into the next tier, which the result screen (RankResultSceneModule: the record's tier and tierScore) shows.
		[Fact]
		public void AWonRankedAIDuelIsRecordedAndMovesTheTier()
		{
			var user = User(DuelType.RankingPVE, "rankingPVP", DB.DuelPVPTierDataRepository, "RankPVP_Bronze3", 2);
			Assert.Equal(new bool?[] { true }, PlayRanked(user, DuelType.RankingPVE, 1, out SeasonRecordRow shown));
			// From Bronze3 at 2, one win moves the record to Bronze2 at tierScore 0, with count
			// and win both 2.
			Assert.Equal(new object[] { 2, 2, 0, true, "RankPVP_Bronze2", 0 }, new object[] { shown.count, shown.win, shown.lose, shown.lastWin, shown.tier, shown.tierScore });
		}

		// The blitz AI match's own module (BlitzRankServerPVEModule) finishes it by BlitzPVP: the blitz record counts the win
		// and the blitz result (SwitchToBlitzResult, BlitzResultSceneModule) follows.
		[Fact]
		public void AWonBlitzAIDuelIsRecordedInTheBlitzRecord()
		{
			var user = User(DuelType.BlitzServerPVE, "blitzPVP", DB.BlitzPVPTierDataRepository, "Blitz_Rookie", 5);
			Assert.Equal(new bool?[] { true }, PlayRanked(user, DuelType.BlitzServerPVE, 1, out SeasonRecordRow shown));
			// Blitz_Rookie 5 becomes 6: the tier stays and the score goes up by one.
			Assert.Equal(new object[] { 2, "Blitz_Rookie", 6 }, new object[] { shown.win, shown.tier, shown.tierScore });
			// The blitz finish leaves the ranking record absent.
			Assert.Null(user.SeasonRecord("rankingPVP"));
		}

		// The match is finished once: a second finish has no started match and is refused (the failed callback).
		[Fact]
		public void AFinishWithoutAStartedMatchIsRefused()
		{
			var user = User(DuelType.RankingPVE, "rankingPVP", DB.DuelPVPTierDataRepository, "RankPVP_Bronze3", 0);
			Assert.Equal(new bool?[] { true, false }, PlayRanked(user, DuelType.RankingPVE, 2, out SeasonRecordRow shown));
			// The first finish takes tierScore from 0 to 1; the refused second finish changes
			// nothing.
			Assert.Equal(new object[] { 2, "RankPVP_Bronze3", 1 }, new object[] { shown.win, shown.tier, shown.tierScore });
		}
	}
}
