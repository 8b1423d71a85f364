using System;
using System.Collections.Generic;
using ClientMV;
using ClientMV.Data;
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
	// Laboratory and elimination screens sweep, on the game-server stand-in.
	[Collection("Engine")]
	public class LabEliminationSweepTest
	{
		private class Listener : Module
		{
			public LaboratoryUI.Initialize Shown;

			[Handler]
			private void On(LaboratoryUI.Initialize msg)
			{
				Shown = msg;
			}
		}

		// The laboratory screen (LaboratorySceneModule) in running lab and elimination seasons with no reward: each content's
		// state comes from the feature matrix (LabArena, Elimination, LaboratoryEnterable), enabled, so its start button
		// shows (a hidden one's button is not there to press).
		[Fact]
		public void TheLaboratoryScreenEnablesTheRunningLabArenaAndElimination()
		{
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
			var user = new UserState(7, "tester", 5);
			user.AddCard("SpiderManPeterParker", 1);
			user.AddDeck("Deck 1", "PlayerMale01", new List<string> { "SpiderManPeterParker" });
			// Both seasons end an hour from now, so they are running when read.
			long end = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 3600;
			user.StartLabSeason("labArena:2", end);
			user.StartEliminationSeason("Elimination:3", end, new List<UserState.EliminationTier>(), null);
			var data = new ServerDataModule();
			var listener = new Listener();
			using (var net = new Connected(user, data, new PlayerPrefsModule(), new CardModule(), new DeckModule(), new LabArenaModule(), new EliminationModule(), listener))
			{
				net.PumpUntil(() => data.User != null);
				// Registered only after the user data arrives. The screen's Initialize follows
				// later.
				GameSystem.RegisterModule(new LaboratorySceneModule());
				net.PumpUntil(() => listener.Shown != null);
			}
			// The recorded message stays readable after the connection is disposed.
			Assert.Equal(LaboratoryContentsState.Enabled, listener.Shown.ContentsDataDic[DuelType.LabArena].ContentsState);
			Assert.Equal(LaboratoryContentsState.Enabled, listener.Shown.ContentsDataDic[DuelType.Elimination].ContentsState);
		}
	}
}
