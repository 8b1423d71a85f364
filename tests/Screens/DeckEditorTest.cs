using System;
using System.Collections.Generic;
using System.Linq;
using ClientMV;
using ClientMV.DailyMission;
using ClientMV.Data;
using ClientMV.DeckEditor;
using ClientMV.ReddotIndicator;
using ClientMV.UI;
using GameServer;
using IxmeZa;
using Melvezo;
using Newtonsoft.Json;
using SELRINOR.Network;
using Tests.Network;
using UnityEngine;
using Xunit;
using Assert = Xunit.Assert;
using ZenviRen;
using ZenviRen.ReddotIndicator;

namespace Tests.Screens
{
	// The current deck (DeckModule): at login (LoginSuccessMessage) DeckModule.InitCurrentDeck makes a valid deck of the
	// user's the current one, else sends the server the last valid deck the client kept (ValidDeckCardList). The deck editor
	// scenes' ModuleSetups register DeckEditorSceneModule (and ContentsDeckEditorModule) by name, which open the deck of the
	// state MVStateModule switched to (DeckEditor: the current deck; ContentsDeckEditor: ContentsDeckType's) when registered.
	[Collection("Engine")]
	public class DeckEditorTest
	{
		// a deck the deck rules take: 12 cards, three of them zero-cost characters
		internal static readonly List<string> Valid = Enumerable.Repeat("Dummy", 3).Concat(Enumerable.Repeat("SpiderManPeterParker", 9)).ToList();

		/// <summary>
		/// Keeps the last message of each kind the screens send. Each field stays null until its
		/// message arrives, so a test reads what was shown after it dispatches.
		/// </summary>
		internal class Listener : Module
		{
			public DeckEditorSceneModule.ChangeDeck Shown;
			public ClientMV.UI.DeckEditor.ContentsDeckEditorUI.InitializeBlitz Blitz;
			public ClientMV.UI.Modal.ModalModule.OpenDialogueMessage Dialogue;

			[Handler]
			private void On(ClientMV.UI.Modal.ModalModule.OpenDialogueMessage msg)
			{
				Dialogue = msg;
			}

			[Handler]
			private void On(ClientMV.UI.DeckEditor.ContentsDeckEditorUI.InitializeBlitz msg)
			{
				Blitz = msg;
			}

			[Handler]
			private void On(DeckEditorSceneModule.ChangeDeck msg)
			{
				Shown = msg;
			}
		}

		/// <summary>
		/// The card data is loaded from the test's base directory before each test, the pre step
		/// before the post step.
		/// </summary>
		public DeckEditorTest()
		{
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
		}

		/// <summary>
		/// One copy each of the two cards Valid uses, and no deck. Each test adds the decks it
		/// needs.
		/// </summary>
		private static UserState User()
		{
			var user = new UserState(7, "tester", 3);
			user.AddCard("Dummy", 1);
			user.AddCard("SpiderManPeterParker", 1);
			return user;
		}

		// the modules the MainUI scene brings (DeckModule, the reddot modules) with those the start registered, then the login
		// finished (LoginSuccessMessage), with nothing thrown on the way
		internal static Connected Login(UserState user, Listener listener, params string[] validDeckKept)
		{
			var data = new ServerDataModule();
			var prefs = new PlayerPrefsModule();
			var net = new Connected(user, data, prefs, new LoginModule(), new ShopModule(), new DailyMissionMainModule(), new MailModule(),
				new CardModule(), new CollectionModule(), new EventNewsModule(), new ReddotIndicatorModule(), new ReddotController(), new CardRenewalModule(),
				new MailBoxUIController(), new UserLevelDataModule(), new DeckModule(), new MVSceneLoadModule(), new MVStateModule(), new BlitzArenaModule(), listener);
			// The user document must have arrived before the kept deck is written and the login
			// message is sent.
			net.PumpUntil(() => data.User != null);
			// The last valid deck is written to the prefs, without saving, only when one is given.
			// With none, the prefs hold no kept deck.
			if (validDeckKept.Length > 0)
			{
				prefs.SetStringWithoutSave(DeckModule.VALID_DECK_CARDLIST_KEY, JsonConvert.SerializeObject(validDeckKept));
				prefs.SetStringWithoutSave(DeckModule.VALID_DECK_LEADER_KEY, "PlayerMale01");
			}
			string thrown = null;
			// Only the last exception logged is kept, and a non-exception log leaves it unchanged.
			Application.LogCallback onLog = (text, trace, type) => thrown = type == LogType.Exception ? text : thrown;
			// The handler is attached only around the dispatch, so exceptions logged before or
			// after it are not counted.
			Application.logMessageReceived += onLog;
			new LoginModule.LoginSuccessMessage().Dispatch();
			Application.logMessageReceived -= onLog;
			Assert.Null(thrown);
			return net;
		}

		// a card got after login is new until the deck editor opens; opening it shows the current deck and keeps it as the last valid one
		[Fact]
		public void OpeningTheDeckEditorShowsTheCurrentDeckAndMarksItsNewCardsSeen()
		{
			var user = User();
			user.AddDeck("Deck 1", "PlayerMale01", Valid);
			// A mail whose reward is one ThorJaneFoster card, so the card is got after login by
			// claiming it.
			user.AddMail("Gift", "A card", new List<string[]> { new[] { "card", "ThorJaneFoster", "1" } });
			var listener = new Listener();
			using (var net = Login(user, listener))
			{
				var reddot = GameSystem.FindModule<ReddotIndicatorModule>();
				var box = new MailBoxUIMessage.GetMailDataList();
				Assert.True(box.Query());
				new MailBoxUIMessage.RequestMailReward { MailUIData = Assert.Single(box.MailDataList) }.Dispatch();
				// The card is marked new only once the claim's answer has come back.
				net.PumpUntil(() => reddot.GetCardIndicatorStatus("ThorJaneFoster"));

				Assert.True(GameSystem.DynamicRegisterModule("DeckEditorSceneModule"));
				// Registering the module shows the deck at once. No pumping is needed before these
				// checks.
				Assert.Equal(Valid, listener.Shown.CardElemList.Select(c => c.CardData.name));
				Assert.False(reddot.GetCardIndicatorStatus("ThorJaneFoster"));
				Assert.Equal(Valid, JsonConvert.DeserializeObject<List<string>>(GameSystem.FindModule<PlayerPrefsModule>().GetString(DeckModule.VALID_DECK_CARDLIST_KEY)));
			}
		}

		// the blitz screen opens its own deck editor (SwitchToContentsDeckEditor): the scene's modules open the blitz deck
		[Fact]
		public void TheContentsDeckEditorOpensTheDeckOfTheScreenThatOpenedIt()
		{
			var user = User();
			user.AddDeck("Deck 1", "PlayerMale01", Valid);
			// The blitz deck has an empty slot, which is shown as a null element, hence c?.
			user.WriteBlitzDeck(DeckModule.BLITZ_DECK_NAME, "PlayerFemale01", new List<string> { "SpiderManPeterParker", null });
			var listener = new Listener();
			using (Login(user, listener))
			{
				// The state must be switched before the modules register, since they open the deck
				// of the state switched to when they register.
				new MVStateModule.SwitchToContentsDeckEditor { DeckType = DeckType.Blitz }.Dispatch();
				Assert.True(GameSystem.DynamicRegisterModule("ContentsDeckEditorModule"));
				Assert.True(GameSystem.DynamicRegisterModule("DeckEditorSceneModule"));
				Assert.NotNull(listener.Blitz);
				Assert.Equal(new[] { "SpiderManPeterParker", null }, listener.Shown.CardElemList.Select(c => c?.CardData.name));
			}
		}

		// the current deck (the settings' DeckIndex, 0) is not valid: a valid one of the user's becomes current
		[Fact]
		public void AtLoginAValidDeckOfTheUsersBecomesTheCurrentOne()
		{
			var user = User();
			user.AddDeck("Deck 1", "PlayerMale01", new List<string> { "Dummy" });
			user.AddDeck("Deck 2", "PlayerMale01", Valid);
			using (Login(user, new Listener()))
			{
				// Deck 1 holds a single card and is not valid, so Deck 2, at index 1, becomes
				// current.
				Assert.Equal(1, DeckModule.GetInstance().CurrentDeckIndex);
			}
		}

		// the user's empty decks are deleted at login, and only they
		[Fact]
		public void AtLoginTheEmptyDecksAreDeleted()
		{
			var user = User();
			foreach (string name in new[] { "Deck 1", "Deck 2", "Deck 3", "Deck 4", "Deck 5" })
				user.AddDeck(name, "PlayerMale01", name == "Deck 2" || name == "Deck 4" ? new List<string> { null } : Valid);
			using (var net = Login(user, new Listener()))
			{
				var decks = DeckModule.GetInstance();
				// The deletion goes through the server, so the count is pumped until it drops to
				// 3.
				net.PumpUntil(() => decks.GetDeckCount() == 3);
				Assert.Equal(new[] { "Deck 1", "Deck 3", "Deck 5" }, decks.GetDeckInfoList().Select(d => d.DeckName));
			}
		}

		// no deck of the user's is valid: the last valid deck the client kept is saved to the current deck
		[Fact]
		public void AtLoginWithNoValidDeckTheLastValidDeckKeptIsSaved()
		{
			var user = User();
			user.AddDeck("Deck 1", "PlayerMale01", new List<string> { "Dummy" });
			// The user's only deck holds one card and the kept deck holds 12, so a count of 12
			// marks the save done.
			using (var net = Login(user, new Listener(), Valid.ToArray()))
			{
				var decks = DeckModule.GetInstance();
				net.PumpUntil(() => decks.CurrentDeckInfo.Cards.Count == 12);
				Assert.Equal(Valid, decks.CurrentDeckInfo.Cards.Select(c => c.CardName));
			}
		}

		// no valid deck and none kept: the first deck stays current, and the deck editor opens and closes on it
		[Fact]
		public void WithNoValidDeckAndNoneKeptTheFirstDeckStaysCurrent()
		{
			var user = User();
			user.AddDeck("Deck 1", "PlayerMale01", new List<string> { "Dummy" });
			var listener = new Listener();
			using (Login(user, listener))
			{
				Assert.True(GameSystem.DynamicRegisterModule("DeckEditorSceneModule"));
				Assert.Equal(new[] { "Dummy" }, listener.Shown.CardElemList.Select(c => c.CardData.name));
				Assert.True(GameSystem.DynamicUnregisterModule("DeckEditorSceneModule"));
				Assert.Equal("Deck 1", DeckModule.GetInstance().CurrentDeckInfo.DeckName);
			}
		}

		// the current deck emptied in the editor, then a deck listed after it chosen: the warning's confirm deletes the empty deck
		// (DeckSelectDetailItem.SelectDeck), and the chosen deck, now one place up, opens
		[Fact]
		public void ChoosingALaterDeckAfterEmptyingTheCurrentOneOpensTheChosenDeck()
		{
			var user = User();
			user.AddCard("IronManModel38TonyStark", 1);
			var chosen = Enumerable.Repeat("Dummy", 3).Concat(Enumerable.Repeat("IronManModel38TonyStark", 9)).ToList();
			user.AddDeck("Deck 1", "PlayerMale01", new List<string> { "Dummy" });
			user.AddDeck("Deck 2", "PlayerMale01", Valid);
			user.AddDeck("Deck 3", "PlayerMale01", chosen);
			var listener = new Listener();
			using (var net = Login(user, listener))
			{
				Assert.True(GameSystem.DynamicRegisterModule("DeckEditorSceneModule"));
				// Index 0 makes Deck 1 current and shows it. Removing its single card empties it.
				new DeckModule.ChangeCurrentDeck { Index = 0 }.Dispatch();
				var emptied = listener.Shown;
				new ClientMV.UI.DeckEditor.DeckEditorMessage.RemoveFromDeck { CardIndex = emptied.CardElemList.Single().Index }.Dispatch();
				// Index 2 is Deck 3 before the empty deck goes. After Deck 1 is deleted it sits at
				// index 1, and that is still the deck that must open.
				new DeckSelectDetailItem.SelectDeck { Index = 2 }.Dispatch();
				// Confirms the warning the empty current deck raises, which deletes that deck.
				listener.Dialogue.OnConfirmAction();
				// The shown deck is replaced only once the chosen deck opens.
				net.PumpUntil(() => listener.Shown != emptied);
				Assert.Equal(chosen, listener.Shown.CardElemList.Select(c => c.CardData.name));
			}
		}
	}
}
