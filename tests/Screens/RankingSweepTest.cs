using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ClientMV;
using ClientMV.Data;
using ClientMV.UI.DeckEditor;
using ClientMV.UI.Modal;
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
	// Ranking and arena screens sweep: the ranking popups of the arenas on the game-server stand-in.
	[Collection("Engine")]
	public class RankingSweepTest
	{
		private class Listener : Module
		{
			public ModalModule.OpenLabArenaRankPopup LabRanked;

			[Handler]
			private void On(ModalModule.OpenLabArenaRankPopup msg)
			{
				LabRanked = msg;
			}
		}

		// The lab deck editor's rank button (ContentsDeckEditorUI.ShowLabArenaRankPopup) in a running lab season, read by
		// the laboratory screen (LabArenaModule.InitLabArenaState): the popup lists the season's ranking (LabArena.ReadRanking)
		// of the lab records, the player's own entry marked.
		[Fact]
		public void TheLabArenaRankPopupListsTheRunningSeasonsRanking()
		{
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
			var world = new World();
			var alice = new UserState(1, "alice", 5, world);
			alice.AddCard("SpiderManPeterParker", 1);
			alice.AddDeck("Deck 1", "PlayerMale01", new List<string> { "SpiderManPeterParker" });
			// The lab season ends an hour from now.
			alice.StartLabSeason("labArena:2", DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 3600);
			alice.AddSeasonRecord("labArena", "PVPMainRuleLaboratory_Bronze", 300, 3, 1);
			new UserState(2, "bob", 5, world).AddSeasonRecord("labArena", "PVPMainRuleLaboratory_Silver", 1200, 8, 2);
			Thread.Sleep(1000); // the season starts now (whole seconds): the client counts it running past its start
			var data = new ServerDataModule();
			var lab = new LabArenaModule();
			var listener = new Listener();
			using (var net = new Connected(alice, data, new PlayerPrefsModule(), new CardModule(), new DeckModule(), lab, new BlitzArenaModule(),
				new EliminationModule(), new MVSceneLoadModule(), new MVStateModule(), listener))
			{
				net.PumpUntil(() => data.User != null);
				bool read = false;
				// read turns true only when the season comes back valid; an invalid season keeps
				// the pump waiting.
				lab.InitLabArenaState((season, reward) => read = season.Valid);
				net.PumpUntil(() => read);
				// The laboratory arena deck type is dispatched before the editor module is
				// registered, in the order a scene switch brings them.
				new MVStateModule.SwitchToContentsDeckEditor { DeckType = DeckType.Laboratory_Arena }.Dispatch();
				Assert.True(GameSystem.DynamicRegisterModule("ContentsDeckEditorModule"));
				new ContentsDeckEditorUI.ShowLabArenaRankPopup().Dispatch();
				net.PumpUntil(() => listener.LabRanked != null);
			}

			Assert.NotNull(listener.LabRanked.EndTime);
			// Ordered by score from highest down: bob's 1200 ahead of alice's 300.
			Assert.Equal(new[] { "bob:1200", "alice:300" }, listener.LabRanked.Top100RankList.Select(r => r.UserName + ":" + r.Score));
			// alice appears exactly once in her own list, marked as her rank.
			Assert.True(listener.LabRanked.MyRankList.Single(r => r.UserName == "alice").IsMyRank);
		}
	}
}
