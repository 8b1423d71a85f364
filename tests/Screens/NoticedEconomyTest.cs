using System;
using System.Collections.Generic;
using System.Linq;
using ClientMV;
using ClientMV.DailyMission;
using ClientMV.Data;
using ClientMV.DeckEditor;
using ClientMV.ReddotIndicator;
using ClientMV.UI;
using ClientMV.UI.DeckEditor;
using ZenviRen;
using ZenviRen.ReddotIndicator;
using GameServer;
using IxmeZa;
using Melvezo;
using SELRINOR.Network;
using Tests.Network;
using Xunit;
using Assert = Xunit.Assert;
using DuelType = EvtaRel.Duel.DuelType;

namespace Tests.Screens
{
	// Faults noticed on the economy, deck and PvP side, each checked through the screen's module as the program reaches it.
	[Collection("Engine")]
	public class NoticedEconomyTest
	{
		/// <summary>
		/// Keeps only the last ChangeBinder and SwitchToBlitzResult it was sent, so a test reads
		/// what the screens were given most recently.
		/// </summary>
		private class Listener : Module
		{
			public DeckEditorSceneModule.ChangeBinder Binder;
			public MVStateModule.SwitchToBlitzResult BlitzResult;

			[Handler]
			private void On(DeckEditorSceneModule.ChangeBinder msg)
			{
				Binder = msg;
			}

			[Handler]
			private void On(MVStateModule.SwitchToBlitzResult msg)
			{
				BlitzResult = msg;
			}
		}

		public NoticedEconomyTest()
		{
			// xUnit builds a new instance for each test, so every test loads the data tables from
			// the test's output folder before it starts.
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
		}

		// The deck editor (of the current deck, or of the contents deck type the state switched to) opened after the login
		// (as DeckEditorTest's), for a user owning Dummy, SpiderManPeterParker and cards, the current deck 3 Dummy and 9 SpiderManPeterParker.
		private static Connected OpenDeckEditor(Listener listener, DeckType? contents, params string[] cards)
		{
			var user = new UserState(7, "tester", 3);
			foreach (string card in cards.Concat(new[] { "Dummy", "SpiderManPeterParker" }))
				user.AddCard(card, 1);
			user.AddDeck("Deck 1", "PlayerMale01", Enumerable.Repeat("Dummy", 3).Concat(Enumerable.Repeat("SpiderManPeterParker", 9)).ToList());
			var data = new ServerDataModule();
			var net = new Connected(user, data, new PlayerPrefsModule(), new LoginModule(), new ShopModule(), new DailyMissionMainModule(), new MailModule(),
				new CardModule(), new CollectionModule(), new EventNewsModule(), new ReddotIndicatorModule(), new ReddotController(), new CardRenewalModule(), new MailBoxUIController(),
				new UserLevelDataModule(), new DeckModule(), new MVSceneLoadModule(), new MVStateModule(), new BlitzArenaModule(), listener);
			// The login must have answered before LoginSuccessMessage is sent, because the screens
			// react to that message.
			net.PumpUntil(() => data.User != null);
			new LoginModule.LoginSuccessMessage().Dispatch();
			if (contents != null)
			{
				// The switch is sent before the editor modules register, so they open on the
				// contents deck type.
				new MVStateModule.SwitchToContentsDeckEditor { DeckType = contents.Value }.Dispatch();
				Assert.True(GameSystem.DynamicRegisterModule("ContentsDeckEditorModule"));
			}
			Assert.True(GameSystem.DynamicRegisterModule("DeckEditorSceneModule"));
			return net;
		}

		// The test menu's deck code (AddDeckByDeckCode) names three cards the user lacks: the deck it makes is not valid,
		// so the empty slots are filled from the user's other cards (auto-complete) before it is saved.
		[Fact]
		public void ADeckCodeWithCardsTheUserLacksIsCompletedFromTheUsersCards()
		{
			using (var net = OpenDeckEditor(new Listener(), null, "AsgardianWarrior", "BlackPantherTChalla", "CaptainAmericaStevenSteveRogers"))
			{
				// Dummy x3, SpiderManPeterParker x6, and HelaHelaOdinsdottir, ThanosWithInfinityGauntlet, ThorThorOdinson not owned
				new DeckEditorMessage.AddDeckByDeckCode { CardIDList = new List<int> { 29, 29, 29, 1, 1, 1, 1, 1, 1, 7, 8, 4 } }.Dispatch();
				var decks = DeckModule.GetInstance();
				// The deck code has 12 cards, so slot 11 is the last one. The wait ends once that
				// slot no longer holds the deck's old card, which shows the completed deck was
				// saved.
				net.PumpUntil(() => decks.CurrentDeckInfo.Cards[11].CardName != "SpiderManPeterParker");
				// Slots 0 to 8 keep the owned cards and slots 9 to 11 get the filled-in ones.
				// These are ordered by name because the test does not fix the order of the
				// auto-complete.
				Assert.Equal(new[] { "AsgardianWarrior", "BlackPantherTChalla", "CaptainAmericaStevenSteveRogers" }, decks.CurrentDeckInfo.Cards.Skip(9).Select(c => c.CardName).OrderBy(n => n));
			}
		}

		// The laboratory's deck editor (LaboratorySceneModule.StartLabArena) offers the laboratory's cards, those the card data marks cardTestArena.
		[Fact]
		public void TheLabDeckEditorOffersTheLaboratorysCards()
		{
			var listener = new Listener();
			using (OpenDeckEditor(listener, DeckType.Laboratory_Arena))
			{
				// The cards are ordered by name, so the check does not depend on the order of the
				// binder's list.
				Assert.Equal(new[] { "IronManModel38TonyStark", "SpiderManPeterParker", "ThorThorOdinson" }, listener.Binder.CardElementList.Select(c => c.CardData.name).OrderBy(n => n));
			}
		}

		// A blitz PvP duel won after a won one (the blitz record's lastWin): its module's Finish keeps that last result
		// (DuelSceneEndModule.RecordLastPvpResult) for the blitz result screen's win streak, as the ranked PvP finish does.
		[Fact]
		public void AWonBlitzPvpDuelAfterAWinShowsTheStreakOnItsResult()
		{
			UserState user = RankedFinishTest.User(DuelType.BlitzPVP, "blitzPVP", DB.BlitzPVPTierDataRepository, "Blitz_Rookie", 5);
			// The fields are copied first, so the row changes only through Document.Update.
			var record = (object[])user.SeasonRecord("blitzPVP").Fields.Clone();
			record[6] = true;
			user.Document.Update(user.SeasonRecord("blitzPVP"), record);
			var manager = new BlitzDuelRankingManagerModule();
			var listener = new Listener();
			// Any StartAI failure fails the test at once instead of leaving it to wait.
			RankedFinishTest.Play(user, DuelType.BlitzPVP, () => manager.Initiate(() => Assert.Fail("StartAI failed")), 1, manager.GetLastSeasonData, out _, manager, new BlitzArenaModule(), listener);
			Assert.True(listener.BlitzResult.IsWin && listener.BlitzResult.LastWin);
		}
	}
}
