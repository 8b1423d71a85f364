using System;
using System.Collections.Generic;
using System.Linq;
using ClientMV;
using ClientMV.Data;
using ClientMV.DeckEditor;
using ClientMV.UI.Modal;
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
	// The laboratory's arena: the laboratory screen (LaboratorySceneModule) shows its season and the ended season's reward
	// (LabArena.ReadSeasonInfo, ReadRewardInfo), whose button receives it (LabArena.ReceiveReward) with the popup of the
	// lab tier reached (the lab data's PVPMainRuleLaboratoryData). Its start (LaboratorySceneModule.StartLabArena) opens the lab deck editor, whose save writes
	// the lab deck (DeckModule.SubmitDeckList(Laboratory_Arena) -> LabArena.WriteDeck) of the laboratory's cards; the
	// matching screen (LabArenaPVPQueueModule) waits in the queue with it, and going back returns to the lab deck editor.
	[Collection("Engine")]
	public class LaboratoryTest
	{
		/// <summary>
		/// The user owns only the first of these cards.
		/// </summary>
		private static readonly List<string> LabCards = new List<string> { "SpiderManPeterParker", "IronManModel38TonyStark", "ThorThorOdinson" };

		private class Listener : Module
		{
			public MVStateModule.SwitchToContentsDeckEditor Editor;
			public LaboratoryUI.Initialize Shown;
			public ModalModule.OpenLabArenaRewardsPopup Rewarded;

			[Handler]
			private void On(LaboratoryUI.Initialize msg)
			{
				Shown = msg;
			}

			[Handler]
			private void On(ModalModule.OpenLabArenaRewardsPopup msg)
			{
				Rewarded = msg;
			}

			[Handler]
			private void On(MVStateModule.SwitchToContentsDeckEditor msg)
			{
				Editor = msg;
			}
		}

		// the data tables the game builds at its start (AssetBundleModule), and a user with a deck
		private static UserState NewUser()
		{
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
			var user = new UserState(1, "alice", 5);
			user.AddCard("SpiderManPeterParker", 1);
			user.AddDeck("Deck 1", "PlayerMale01", new List<string> { "SpiderManPeterParker" });
			return user;
		}

		// Writes the lab deck of cards as the lab deck editor saves it; then(net, user, listener) once it is answered
		private static bool? WriteDeck(List<string> cards, Action<Connected, UserState, Listener> then)
		{
			// Returns true on the save's success callback and false on its failure callback.
			// Either way it returns only after the answer arrives.
			UserState user = NewUser();
			user.SetLabCards(LabCards);
			var data = new ServerDataModule();
			var listener = new Listener();
			using (var net = new Connected(user, data, new PlayerPrefsModule(), new CardModule(), new DeckModule(), listener))
			{
				net.PumpUntil(() => data.User != null);
				bool? written = null;
				GameSystem.FindModule<DeckModule>().SubmitDeckList(DeckType.Laboratory_Arena, cards, LeaderName.FromRawValue("PlayerMale01"), () => written = true, () => written = false);
				net.PumpUntil(() => written != null);
				// Runs inside the connection, before it is disposed.
				then(net, user, listener);
				return written;
			}
		}

		[Fact]
		public void ALabDeckOfTheLabsCardsIsWrittenWithoutOwningThem()
		{
			List<string> deck = null;
			// Only SpiderManPeterParker is owned, yet all three lab cards are written.
			Assert.True(WriteDeck(LabCards, (net, user, listener) =>
				deck = GameSystem.FindModule<DeckModule>().GetDeckInfo(DeckType.Laboratory_Arena).Cards.Select(c => c.CardName).ToList()));
			Assert.Equal(LabCards, deck);
		}

		[Fact]
		public void ALabDeckWithACardNotOfTheLabIsRefused()
		{
			string first = null;
			// LokiLaufeyson is not among the lab cards, so the whole deck is refused.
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
				// The queue join is confirmed on the server side before cancelling.
				net.PumpUntil(() => user.IsInRankingQueue);
				queue.SwitchToCancelState();
				net.PumpUntil(() => listener.Editor != null);
				Assert.Equal(DeckType.Laboratory_Arena, listener.Editor.DeckType);
				// Cancelling both leaves the queue and returns to the lab deck editor.
				Assert.False(user.IsInRankingQueue);
			});
		}

		// The screen shows the running lab season and the ended one's reward to receive; received, the popup shows the tier
		// reached, the reward comes in and the screen, read again, has no reward left to receive.
		[Fact]
		public void TheLaboratoryScreenShowsTheLabSeasonAndItsRewardIsReceivedOnce()
		{
			UserState user = NewUser();
			user.StartLabSeason("labArena:2", DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 3600);
			// The ended season's record is Silver tier with a score of 1200.
			user.AddSeasonRecord("labArena:1", "PVPMainRuleLaboratory_Silver", 1200, 8, 3);
			user.LabSeasonRewards["PVPMainRuleLaboratory_Silver"] = new List<string[]> { new[] { "money", "Gold", "300" } };
			var data = new ServerDataModule();
			var listener = new Listener();
			using (var net = new Connected(user, data, new PlayerPrefsModule(), new CardModule(), new DeckModule(), new LabArenaModule(), new EliminationModule(), listener))
			{
				net.PumpUntil(() => data.User != null);
				GameSystem.RegisterModule(new LaboratorySceneModule());
				net.PumpUntil(() => listener.Shown != null);
				LaboratoryContentsData lab = listener.Shown.ContentsDataDic[EvtaRel.Duel.DuelType.LabArena];
				Assert.True(lab.IsReceiveReward);
				Assert.True(lab.EndTime?.ToDateTime(DrasaBex.Timezone.UTC) > DateTime.UtcNow); // the running season's end
				// Cleared so that the next pump waits for the screen to be read again after the
				// reward.
				listener.Shown = null;
				lab.OnClickReceiveReward();
				net.PumpUntil(() => listener.Rewarded != null && listener.Shown != null);
				RankingArenaRewardsPopup.PopupData popup = listener.Rewarded.PopupData;
				Assert.Equal(new object[] { 2, "Silver", 1, 1200 }, new object[] { popup.Season, popup.TierData.DisplayName, popup.Rank, popup.Score });
				Assert.Equal(300, data.User.Money.ReadByKey(MoneyType.Gold).free);
				// Read again, the screen has no reward left, so the same reward cannot be received
				// twice.
				Assert.False(listener.Shown.ContentsDataDic[EvtaRel.Duel.DuelType.LabArena].IsReceiveReward);
			}
		}
	}
}
