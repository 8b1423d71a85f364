/*
 * Checks the infinity tower screen against stored tower state: stage markings, entrance tickets,
 * rank, and where the start button leads. User builds an account with a deck, plus a serialized
 * duel stored for the normal chapter's first stage. Open connects that account and registers the
 * scene module by name. Each test then dispatches a screen message and reads what the Listener
 * captured, often after the connection is disposed. The tests vary story progress, tickets, gems
 * and ResetInfinity to steer the start button between starting a duel, restarting the tower with a
 * ticket, and offering a ticket for sale.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ClientMV;
using ClientMV.Data;
using ClientMV.UI.InfinityMode;
using ClientMV.UI.Modal;
using EvtaRel;
using EvtaRel.Data;
using EvtaRel.Duel;
using EvtaRel.Duel.AI;
using GameServer;
using IxmeZa;
using Melvezo;
using Newtonsoft.Json.Linq;
using SELRINOR.Network;
using Tests.Network;
using Xunit;
using Assert = Xunit.Assert;
using Leader = EvtaRel.Duel.Leader;
using StageState = ClientMV.Data.StageState;

namespace Tests.Screens
{
	// The infinity tower's screen: the InfinityScene's module setup registers InfinityModeSceneModule by name. It marks the
	// shipped stages (Data/InfinityStageData: 600000 the alert chapter 0, 600001-600003 the normal chapter 1) by the
	// "infinity" stage row's lifetimeMaxFinished and shows the entrance tickets; its start button (InfinityModeSceneUI.StartDuel)
	// starts the normal chapter's first stage at once on a first visit (no InfinityRow), else restarts the tower with a
	// ticket (Stage.ResetInfinity) first, or offers to buy one (ModalModule.OpenStageTicketPurchasePopup).
	[Collection("Engine")]
	public class InfinityModeTest
	{
		/// <summary>
		/// Each field stays null until its message is handled, so pumps and assertions can test it
		/// for arrival.
		/// </summary>
		private class Listener : Module
		{
			public MVStateModule.SwitchToDuel Duel;
			public InfinityModeSceneUI.InitializeDeck Deck;
			public ModalModule.OpenStageTicketPurchasePopup Purchase;
			public InfinityModeSceneUI.InitializeRank Rank;

			[Handler]
			private void On(InfinityModeSceneUI.InitializeRank msg)
			{
				Rank = msg;
			}

			[Handler]
			private void On(MVStateModule.SwitchToDuel msg)
			{
				Duel = msg;
			}

			[Handler]
			private void On(InfinityModeSceneUI.InitializeDeck msg)
			{
				Deck = msg;
			}

			[Handler]
			private void On(ModalModule.OpenStageTicketPurchasePopup msg)
			{
				Purchase = msg;
			}
		}

		private static UserState User(World world = null)
		{
			// The data tables are loaded here, because the stage data read below comes from them.
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
			// The deck is ten copies of one card; the user owns one copy, and the deck is stored
			// by card names.
			var myDeck = new DeckInfo("Deck 1", "PlayerMale01", Enumerable.Repeat(new CardInfo("SpiderManPeterParker", 1), 10).ToList());
			var user = world == null ? new UserState(7, "tester", 3) : new UserState(7, "tester", 3, world);
			user.AddCard("SpiderManPeterParker", 1);
			user.AddDeck("Deck 1", "PlayerMale01", myDeck.Cards.Select(c => c.CardName).ToList());
			// the duel the server's rules set up for the normal chapter's first stage, against the stage's opponent deck
			StageDataBase stage = DB.InfinityModeDataRepository.GetFirstStageData(InfinityModeDataRepository.NORMAL_CHAPTER);
			var parameter = new DuelParameter(DuelType.Infinity, PlayerNo.Player1,
				new[] { new Leader("PlayerMale01", 1000, false), new Leader(stage.OpponentLeader, 1000, false) },
				new[] { 1000, 1000 }, new[] { 1000, 1000 }, new[] { 3, 1 }, new[] { myDeck, stage.OpponentDeck },
				new[] { AIMode.Disable, AIMode.Default }, new[] { new AIScore(), new AIScore() },
				0, new[] { 1, 1 }, 0, new List<int> { 60 }, false);
			// The stage ID is set on the parameter so that the serialized duel carries the stage
			// it belongs to.
			parameter.stageID = stage.ID;
			var duel = new EvtaRel.Duel.Duel(parameter, DB.CardDataRepository, DB.TriggerDataRepository, DB.SynergyDataRepository,
				new CardLevelEnhanceTable(DB.CardLevelEnhanceDataRepository.EnhanceTable), new TurnByCosmicFragmentTable(DB.CosmicFragmentDropRatioDataRepository.Table), new BattleConfigData(), null);
			// The stored stage is keyed by the stage ID as text, with the opponent's record built
			// from the stage's own opponent deck.
			user.AddInfinityStage(stage.ID.ToString(), new JObject { ["userId"] = 0, ["userName"] = "Loki", ["userLevel"] = 1, ["deckInfo"] = JObject.FromObject(stage.OpponentDeck) }, duel.Serialize());
			return user;
		}

		private static Connected Open(UserState user, Listener listener, out ServerDataModule data)
		{
			data = new ServerDataModule();
			// An out parameter cannot be used inside a lambda in C#, so the wait captures this
			// local copy instead.
			var server = data;
			// The connection is returned open; each test disposes it with using.
			var net = new Connected(user, data, new PlayerPrefsModule(), new CardModule(), new DeckModule(), new MailModule(), new MoneyModule(),
				new StoryModule(), new StoryHistoryModule(), listener);
			net.PumpUntil(() => server.User != null);
			// Registration by name must succeed, otherwise no screen message below would be
			// handled.
			Assert.True(GameSystem.DynamicRegisterModule("InfinityModeSceneModule"));
			return net;
		}

		[Fact]
		public void TheScreenMarksTheStagesUpToTheBestEverFinishedAsClearedAndShowsTheTickets()
		{
			var user = User();
			user.SetStoryProgress("infinity", "600001");
			user.AddMoney("InfinityEntranceTicket", 2);
			var listener = new Listener();
			using (Open(user, listener, out _))
			{
				var stages = DB.InfinityModeDataRepository.GetStageDatas();
				// Progress 600001 marks 600000 and 600001 as Cleared, the next stage 600002 as
				// ToClear, and 600003 as NotCleared.
				Assert.Equal(new[] { StageState.Cleared, StageState.Cleared, StageState.ToClear, StageState.NotCleared }, stages.Select(s => s.ClearData.State));
				Assert.Equal(1, DB.InfinityModeDataRepository.GetCleardStageCount(600002));
				// Two tickets were added, and the screen reports both.
				Assert.Equal(2, listener.Deck.TicketCount);
				Assert.Equal("Deck 1", listener.Deck.DeckInfo.DeckName);
			}
		}

		// the screen's rank panel (InfinityModeSceneUI.InitializeRank): Stage.ReadInfinityRanking ranks the world's users by the
		// highest floor ever finished
		[Fact]
		public void TheScreenShowsTheUsersRankByTheHighestFloorEverFinished()
		{
			var world = new World();
			// The rival has reached 600003 and the user 600002, so the user ranks second, on floor
			// 600002.
			new UserState(8, "rival", 5, world).SetStoryProgress("infinity", "600003");
			var user = User(world);
			user.SetStoryProgress("infinity", "600002");
			var listener = new Listener();
			using (var net = Open(user, listener, out _))
			{
				// The rank arrives only after pumping; the assertion reads it after the connection
				// is closed.
				net.PumpUntil(() => listener.Rank != null);
			}
			Assert.Equal(new[] { 2, 600002 }, new[] { listener.Rank.MyRankData.rank, listener.Rank.MyRankData.floor });
		}

		[Fact]
		public void AFirstVisitStartsTheNormalChaptersFirstStage()
		{
			var listener = new Listener();
			using (var net = Open(User(), listener, out _))
			{
				// With no progress, only the alert stage 600000 is ToClear, yet the start goes
				// straight to the normal chapter's first stage, 600001.
				Assert.Equal(StageState.ToClear, DB.InfinityModeDataRepository.GetStageData(600000).ClearData.State);
				new InfinityModeSceneUI.StartDuel().Dispatch();
				net.PumpUntil(() => listener.Duel != null);
			}
			Assert.Equal(600001, listener.Duel.Duel.StageID);
		}

		[Fact]
		public void AnotherVisitRestartsTheTowerWithATicketThenStartsItsFirstStage()
		{
			var user = User();
			// The tests that expect a restart or a purchase offer call ResetInfinity(false) first.
			user.ResetInfinity(false);
			user.SetStoryProgress("infinity", "600002");
			user.AddMoney("InfinityEntranceTicket", 1);
			var listener = new Listener();
			using (var net = Open(user, listener, out ServerDataModule data))
			{
				new InfinityModeSceneUI.StartDuel().Dispatch();
				net.PumpUntil(() => listener.Duel != null);
				// The one ticket is spent, and the restart clears maxFinished, while the lifetime
				// progress set above remains.
				Assert.Equal(0, data.User.Money.ReadByKey(MoneyType.InfinityEntranceTicket).free);
				Assert.Null(data.User.Stage.ReadByKey(EnumImpl<StageType>.FromRawValue("infinity")).maxFinished);
			}
			Assert.Equal(600001, listener.Duel.Duel.StageID);
		}

		[Fact]
		public void WithoutATicketTheScreenOffersToBuyOne()
		{
			var user = User();
			user.ResetInfinity(false);
			var listener = new Listener();
			using (Open(user, listener, out _))
			{
				// Nothing is pumped before the assertion, so the purchase offer is expected during
				// Dispatch itself.
				new InfinityModeSceneUI.StartDuel().Dispatch();
			}
			// The offer is for stage 600001, priced at 100 gems.
			Assert.Equal(new object[] { 600001, MoneyType.Gem, 100 }, new object[] { listener.Purchase.StageID, listener.Purchase.MoneyType, listener.Purchase.Price });
		}

		// the purchase popup's buy button (StageTicketPurchasePopup.PuhrchaseTicket): the restart buys the ticket at its price
		[Fact]
		public void ABoughtTicketRestartsTheTowerAndStartsItsFirstStage()
		{
			var user = User();
			user.ResetInfinity(false);
			// The ticket price comes from the shared constants; the 100 gems added below are spent
			// in full, which the check of 0 gems after the purchase confirms.
			user.SetInfinityTicketPrice(DB.CommonConstants["InfinityEntranceTicketPrice"]);
			user.AddMoney("Gem", 100);
			var listener = new Listener();
			using (var net = Open(user, listener, out ServerDataModule data))
			{
				new ClientMV.UI.StageTicketPurchasePopup.PuhrchaseTicket { StageID = 600001 }.Dispatch();
				net.PumpUntil(() => listener.Duel != null);
				Assert.Equal(0, data.User.Money.ReadByKey(MoneyType.Gem).free);
			}
			Assert.Equal(600001, listener.Duel.Duel.StageID);
		}
	}
}
