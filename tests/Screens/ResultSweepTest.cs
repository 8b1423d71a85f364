using System;
using System.Linq;
using ClientMV;
using ClientMV.Data;
using ClientMV.DuelScene;
using ClientMV.Presentation;
using ClientMV.Protocol;
using ClientMV.UI.DuelResult;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Action;
using GameServer;
using IxmeZa;
using Melvezo;
using SELRINOR.Network;
using Tests.Network;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Assert = Xunit.Assert;
using DuelType = EvtaRel.Duel.DuelType;

namespace Tests.Screens
{
	// Faults found by the sweep of the duel's end and the result screens: each test takes the job that failed.
	[Collection("Engine")]
	public class ResultSweepTest
	{
		private class Listener : Melvezo.Module
		{
			public MVStateModule.SwitchToDuel Got;
			public MVStateModule.SwitchToDuelResult Result;
			public DuelResultMessage.InitializeResultUI Shown;

			[Handler] private void On(MVStateModule.SwitchToDuel msg) { Got = msg; }
			[Handler] private void On(MVStateModule.SwitchToDuelResult msg) { Result = msg; }
			[Handler] private void On(DuelResultMessage.InitializeResultUI msg) { Shown = msg; }
		}

		// An event stage's duel is won (the opponent gives up, the end presentation's result is sent: the duel scene's
		// ExitDuel sends the DuelEndMessage); the result scene (DuelResultSceneModule, registered by name by its ModuleSetup)
		// shows the player's leader as its character (InitializeResultUI.CharacterPortraitName: the message's MyLeaderName).
		[Fact]
		public void TheResultScreenShowsThePlayersLeader()
		{
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
			var stage = DB.EventModeDataRepository.GetStageData(400001);
			var user = new UserState(7, "tester", 3);
			user.AddEventStage("400001", stage.MaxClearCount, 0);
			var server = new ServerDataModule();
			var listener = new Listener();
			EngineLoop.Start("ResultSweepTest", "MainUI");
			try
			{
				using (var net = new Connected(user, server, new PlayerPrefsModule(), new CardModule(), new DeckModule(), new UserLevelDataModule(), new MailModule(),
					new RewardModule(), new DuelSceneEndModule(), new TestingModule(), new MVSceneLoadModule(), new MVStateModule(), new EventModeModule(), listener))
				{
					net.PumpUntil(() => server.User != null);
					DuelFactory.CreateDuel(stage, false);
					net.PumpUntil(() => listener.Got != null);
					GameSystem.Config.Set("FeatureMatrix", "Release");
					GameSystem.Config.SetBool("UseBattleConfig", true);
					var module = DuelFactory.CreateDuelModules(DuelType.OriginalStory).OfType<DuelModule>().Single();
					GameSystem.RegisterModule(module);
					module.CreateDuel(listener.Got.DuelParameter);
					var main = new DuelSceneMainModule();
					GameSystem.RegisterModule(main);
					main.StartDuel(module.Duel.MyPlayerNo, listener.Got.DuelSceneParameter);
					module.AddDuelAction(new DuelActionGiveUpDuel(module.Duel.MyPlayerNo.GetOppositePlayerNo()));
					new ShowDuelResultMessage { Result = PVPResult.Win }.Dispatch();
					net.PumpUntil(() => listener.Result != null);
					// the result scene's objects the reward presentation looks up
					new GameObject("Product");
					SceneObjects.Build("UserProfile", typeof(ClientMV.UI.UserProfile), new GameObject("MainUILayoutCanvas"));
					Assert.True(GameSystem.DynamicRegisterModule("PlayRewardModule"));
					Assert.True(GameSystem.DynamicRegisterModule("DuelResultSceneModule"));
					Assert.Equal(module.Duel.UserPlayer.Leader.Name, listener.Shown.CharacterPortraitName);
				}
			}
			finally
			{
				EngineLoop.Quit();
			}
		}
	}
}
