using System.Collections.Generic;
using System.Linq;
using ClientMV;
using EvtaRel;
using GameServer;
using Melvezo;
using SELRINOR.Network;
using Tests.Network;
using Xunit;

namespace Tests.Screens
{
	// The deck editor (DeckEditorSceneModule.SaveDeck) saves each change of the current deck through
	// DeckModule.SubmitDeckList(CurrentDeckIndex, ...), which asks the server's Deck.ModifyDeck; DeckModule reads the
	// decks back from the user document (DeckStructure's deck ids, then each Deck row).
	[Collection("Engine")]
	public class DeckSaveTest
	{
		/// <summary>
		/// The user owns Card_A and Card_B and has one deck, [Card_A, empty]. The given cards are
		/// submitted to the current deck. Returns true if saved, false if refused; decks is the
		/// module that read the decks back.
		/// </summary>
		private static bool? Save(List<string> cards, out DeckModule decks)
		{
			var user = new UserState(7, "tester", 3);
			user.AddCard("Card_A", 1);
			user.AddCard("Card_B", 1);
			user.AddDeck("Deck 1", "Leader_A", new List<string> { "Card_A", null });
			var data = new ServerDataModule();
			decks = new DeckModule();
			using (var net = new Connected(user, data, new PlayerPrefsModule(), new CardModule(), decks))
			{
				net.PumpUntil(() => data.User != null);
				bool? saved = null;
				// Both callbacks set saved, so the wait ends on either answer.
				decks.SubmitDeckList(decks.CurrentDeckIndex, cards, LeaderName.FromRawValue("Leader_A"), () => saved = true, () => saved = false);
				net.PumpUntil(() => saved != null);
				return saved;
			}
		}

		[Fact]
		public void SavedDeckComesBackInTheUserDocument()
		{
			Assert.True(Save(new List<string> { "Card_A", "Card_B" }, out DeckModule decks));
			Assert.Equal(1, decks.GetDeckCount());
			Assert.Equal(new[] { "Card_A", "Card_B" }, decks.GetDeckInfoByIndex(0).Cards.Select(c => c.CardName));
		}

		[Fact]
		public void DeckWithACardTheUserDoesNotOwnIsRefused()
		{
			Assert.False(Save(new List<string> { "Card_A", "Card_X" }, out DeckModule decks));
			// A refused save leaves the stored deck as it was, its empty slot included.
			Assert.Equal(new[] { "Card_A", null }, decks.GetDeckInfoByIndex(0).Cards.Select(c => c.CardName));
		}
	}
}
