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
using ClientMV.UI.Modal;
using GameServer;
using IxmeZa;
using Melvezo;
using SELRINOR.Network;
using Tests.Network;
using UnityEngine.StandIn;
using ZenviRen;
using ZenviRen.ReddotIndicator;
using Xunit;
using Assert = Xunit.Assert;

namespace Tests.Screens
{
	// Deck editor sweep: faults found driving the deck editor's jobs on the game-server stand-in.
	[Collection("Engine")]
	public class DeckSweepTest : IDisposable
	{
		/// <summary>
		/// Each test runs inside an engine loop started here and quit in Dispose. The card data
		/// loads before the loop starts.
		/// </summary>
		public DeckSweepTest()
		{
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
			EngineLoop.Start("DeckSweepTest", "DeckEditor");
		}

		public void Dispose()
		{
			EngineLoop.Quit();
		}

		// the test menu's deck code: a code made from a deck (DeckCodeHelper.Encode, the cards' uniqueIds) decodes back, and the
		// deck editor (DeckEditorMessage.AddDeckByDeckCode) saves those cards as the current deck. Decode refuses an id past the
		// number of cards, so Data/CardData's uniqueIds run from 1 (they ran from 1001, and every code was refused).
		[Fact]
		public void ADeckCodeAppliedInTheDeckEditorBecomesTheCurrentDeck()
		{
			// 3 Dummy and 9 SpiderManPeterParker, which differs from Deck 1 (9
			// IronManModel38TonyStark). The current deck only matches these cards if the code is
			// applied.
			List<string> shared = Enumerable.Repeat("Dummy", 3).Concat(Enumerable.Repeat("SpiderManPeterParker", 9)).ToList();
			var user = new UserState(7, "tester", 3);
			user.AddCard("Dummy", 1);
			user.AddCard("SpiderManPeterParker", 1);
			user.AddCard("IronManModel38TonyStark", 1);
			user.AddDeck("Deck 1", "PlayerMale01", Enumerable.Repeat("Dummy", 3).Concat(Enumerable.Repeat("IronManModel38TonyStark", 9)).ToList());
			var data = new ServerDataModule();
			// the modules the MainUI scene brings with those the start registered, then the login finished
			using (var net = new Connected(user, data, new ModalModule(), new PlayerPrefsModule(), new LoginModule(), new ShopModule(), new DailyMissionMainModule(),
				new MailModule(), new CardModule(), new CollectionModule(), new EventNewsModule(), new ReddotIndicatorModule(), new ReddotController(), new CardRenewalModule(),
				new MailBoxUIController(), new MoneyModule(), new UserLevelDataModule(), new DeckModule(), new MVSceneLoadModule(), new MVStateModule()))
			{
				net.PumpUntil(() => data.User != null);
				new LoginModule.LoginSuccessMessage().Dispatch();
				Assert.True(GameSystem.DynamicRegisterModule("DeckEditorSceneModule"));

				// Encode takes card data and Decode gives back ids. A null from Decode means the
				// code was refused.
				string code = DeckCodeHelper.Encode(shared.Select(DB.CardDataRepository.GetCardData).ToList());
				List<int> ids = DeckCodeHelper.Decode(code);
				Assert.NotNull(ids);
				new DeckEditorMessage.AddDeckByDeckCode { CardIDList = ids }.Dispatch();
				var deck = DeckModule.GetInstance();
				// The save goes through the server, so the wait lasts until the current deck's
				// card names match the coded deck in order.
				net.PumpUntil(() => deck.CurrentDeckInfo.Cards.Select(c => c.CardName).SequenceEqual(shared));
			}
		}
	}
}
