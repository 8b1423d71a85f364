using System;
using System.Collections.Generic;
using System.Linq;
using ClientMV;
using ClientMV.Data;
using ClientMV.DeckEditor;
using EvtaRel;
using GameServer;
using IxmeZa;
using Melvezo;
using SELRINOR.Network;
using Tests.Network;
using Xunit;
using Assert = Xunit.Assert;
using DeckType = ClientMV.DeckEditor.DeckType;

namespace Tests.Screens
{
	// The laboratory's arena: its start (LaboratorySceneModule.StartLabArena) opens the lab deck editor, whose save writes
	// the lab deck (DeckModule.SubmitDeckList(Laboratory_Arena) -> LabArena.WriteDeck) of the laboratory's cards; the
	// matching screen (LabArenaPVPQueueModule) waits in the queue with it, and going back returns to the lab deck editor.
	[Collection("Engine")]
	public class LaboratoryTest
	{
		private static readonly List<string> LabCards = new List<string> { "SpiderManPeterParker", "IronManModel38TonyStark", "ThorThorOdinson" };

		private class Listener : Module
		{
			public MVStateModule.SwitchToContentsDeckEditor Editor;

			[Handler]
			private void On(MVStateModule.SwitchToContentsDeckEditor msg)
			{
				Editor = msg;
			}
		}

		// Writes the lab deck of cards as the lab deck editor saves it; then(net, user, listener) once it is answered
		private static bool? WriteDeck(List<string> cards, Action<Connected, UserState, Listener> then)
		{
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
			var user = new UserState(1, "alice", 5);
			user.AddCard("SpiderManPeterParker", 1);
			user.AddDeck("Deck 1", "PlayerMale01", new List<string> { "SpiderManPeterParker" });
			user.SetLabCards(LabCards);
			var data = new ServerDataModule();
			var listener = new Listener();
			using (var net = new Connected(user, data, new PlayerPrefsModule(), new CardModule(), new DeckModule(), listener))
			{
				net.PumpUntil(() => data.User != null);
				bool? written = null;
				GameSystem.FindModule<DeckModule>().SubmitDeckList(DeckType.Laboratory_Arena, cards, LeaderName.FromRawValue("PlayerMale01"), () => written = true, () => written = false);
				net.PumpUntil(() => written != null);
				then(net, user, listener);
				return written;
			}
		}

		[Fact]
		public void ALabDeckOfTheLabsCardsIsWrittenWithoutOwningThem()
		{
			List<string> deck = null;
			Assert.True(WriteDeck(LabCards, (net, user, listener) =>
				deck = GameSystem.FindModule<DeckModule>().GetDeckInfo(DeckType.Laboratory_Arena).Cards.Select(c => c.CardName).ToList()));
			Assert.Equal(LabCards, deck);
		}

		[Fact]
		public void ALabDeckWithACardNotOfTheLabIsRefused()
		{
			string first = null;
			Assert.False(WriteDeck(new List<string> { "SpiderManPeterParker", "LokiLaufeyson" }, (net, user, listener) =>
				first = GameSystem.FindModule<DeckModule>().GetDeckInfo(DeckType.Laboratory_Arena).Cards[0].CardName));
			Assert.Null(first); // no lab deck: the editor's empty one
		}

		[Fact]
		public void WaitingInTheLabQueueAndGoingBackReturnsToTheLabDeckEditor()
		{
			WriteDeck(LabCards, (net, user, listener) =>
			{
				GameSystem.DynamicRegisterModule("LabArenaPVPQueueModule");
				var queue = GameSystem.FindModule<LabArenaPVPQueueModule>();
				queue.SwitchToWaitState();
				net.PumpUntil(() => user.IsInRankingQueue);
				queue.SwitchToCancelState();
				net.PumpUntil(() => listener.Editor != null);
				Assert.Equal(DeckType.Laboratory_Arena, listener.Editor.DeckType);
				Assert.False(user.IsInRankingQueue);
			});
		}
	}
}
