using System;
using System.Collections.Generic;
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
using Tests.DuelScene;
using Tests.Network;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Assert = Xunit.Assert;
using DuelType = EvtaRel.Duel.DuelType;

namespace Tests.Screens
{
	// Faults found by the story screens' sweep (world map, campaign, event mode, result screen): each test takes the job that failed.
	[Collection("Engine")]
	public class StorySweepTest
	{
		/// <summary>
		/// Records the last message of each kind. A world map or event mode switch ends the wait
		/// after the button is pressed.
		/// </summary>
		private class Listener : Melvezo.Module
		{
			public MVStateModule.SwitchToDuel Got;
			public MVStateModule.SwitchToDuelResult Result;
			public MVStateModule.SwitchToWorldmap Worldmap;
			public MVStateModule.SwitchToEventMode EventMode;

			[Handler] private void On(MVStateModule.SwitchToDuel msg) { Got = msg; }
			[Handler] private void On(MVStateModule.SwitchToDuelResult msg) { Result = msg; }
			[Handler] private void On(MVStateModule.SwitchToWorldmap msg) { Worldmap = msg; }
			[Handler] private void On(MVStateModule.SwitchToEventMode msg) { EventMode = msg; }
		}

		// Starts the stage (as its screen does), the opponent gives up and the end presentation's result is sent; the result
		// scene's ModuleSetup registers its modules by name and the button given is pressed.
		// then: what follows on the screen the button switched to.
		private static Listener WinAndPress(UserState user, DuelType type, Action start, MessageBase button, Action<Connected> then, params IModule[] modules)
		{
			// The loop is started before any module and quit in the finally block. A failed
			// assertion then doesn't leave it running for the next test in the "Engine"
			// collection.
			EngineLoop.Start("StorySweepTest", "MainUI");
			var server = new ServerDataModule();
			var listener = new Listener();
			// The caller's modules are appended after these, in WinAndPress's parameter order.
			var common = new IModule[] { server, new PlayerPrefsModule(), new CardModule(), new DeckModule(), new UserLevelDataModule(), new MailModule(),
				new RewardModule(), new DuelSceneEndModule(), new TestingModule(), new MVSceneLoadModule(), new MVStateModule(), listener };
			try
			{
				using (new DuelStartTest.SceneOnLoad(type == DuelType.CampaignStage))
				using (var net = new Connected(user, common.Concat(modules).ToArray()))
				{
					net.PumpUntil(() => server.User != null);
					start();
					// A campaign stage's duel start goes through Confirmed, and every other type
					// goes through Opened.
					var module = type == DuelType.CampaignStage ? DuelStartTest.Confirmed(net) : DuelStartTest.Opened(net);
					// The give-up is issued for the opponent's player number, so the local player
					// wins.
					module.AddDuelAction(new DuelActionGiveUpDuel(module.Duel.MyPlayerNo.GetOppositePlayerNo()));
					DuelStartTest.Frames(net, () => listener.Result != null);
					// the result scene's objects the reward presentation looks up
					new GameObject("Product");
					SceneObjects.Build("UserProfile", typeof(ClientMV.UI.UserProfile), new GameObject("MainUILayoutCanvas"));
					// These modules are registered by name, as the result scene's ModuleSetup
					// does. The assertions fail if a name doesn't resolve.
					Assert.True(GameSystem.DynamicRegisterModule("PlayRewardModule"));
					Assert.True(GameSystem.DynamicRegisterModule("DuelResultSceneModule"));
					button.Dispatch();
					// Each pump step also ends the frame and steps the engine loop. Without this,
					// work waiting on frames would not advance.
					net.PumpUntil(() => { GameSystem.EndFrame(); EngineLoop.Step(); return listener.Worldmap != null || listener.EventMode != null; });
					// The follow-up runs inside the using block, so the connection is still open.
					then?.Invoke(net);
				}
			}
			finally
			{
				EngineLoop.Quit();
			}
			return listener;
		}

		private static void LoadData()
		{
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
		}

		// The result scene (DuelResultSceneModule, registered by name by the scene's ModuleSetup) shows the result MVStateModule
		// keeps; after a won campaign stage its next button opens the world map at that stage and starts the next one.
		[Fact]
		public void TheResultScreensNextButtonStartsTheNextCampaignStage()
		{
			LoadData();
			var stage = DB.CampaignStageDataManager.GetStageDataByID(100000);
			var user = new UserState(7, "tester", 3);
			// Every campaign stage ID is made available in ascending order, so 100001 follows
			// 100000.
			user.AddStages("story", DB.CampaignStageDataManager.stageDataTable.Keys.OrderBy(id => id).Select(id => id.ToString()).ToList());
			var got = WinAndPress(user, DuelType.CampaignStage, () => DuelFactory.CreateDuel(stage), new DuelResultMessage.GoToNextGame(), null, new StoryModule(), new StoryHistoryModule(), new ClientMV.UI.Modal.ModalModule());
			// The world map opens at the won stage (100000) and auto-starts the next one (100001).
			Assert.Equal(new int?[] { 100000, 100001 }, new[] { got.Worldmap.InitialStageID, got.Worldmap.AutoStartStageID });
		}

		private class EventScreenListener : Melvezo.Module
		{
			public ClientMV.UI.EventModeUI.Initialize List;
			public ClientMV.UI.EventStageUI.Initialize Stages;

			[Handler] private void On(ClientMV.UI.EventModeUI.Initialize msg) { List = msg; }
			[Handler] private void On(ClientMV.UI.EventStageUI.Initialize msg) { Stages = msg; }
		}

		// The event mode screen (EventModeSceneModule) lists the server's event news (EventNewsModule); a news item whose
		// LinkTarget is an event stage group is that group's entry, and choosing it (its start button's SelectEventMode)
		// opens the group's stage list with each stage's clears today.
		[Fact]
		public void TheEventModeScreenOpensAStageGroupsStagesFromItsNews()
		{
			LoadData();
			var user = new UserState(7, "tester", 3);
			user.AddEventStage("400001", 3, 1);
			// The news started a day ago (86400 s) and runs on every weekday, so it is live now.
			user.AddEventNews("EventStage1", DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 86400, null, (int)DayOfWeeks.All);
			var server = new ServerDataModule();
			var listener = new EventScreenListener();
			EngineLoop.Start("StorySweepTest", "MainUI");
			try
			{
				using (var net = new Connected(user, server, new PlayerPrefsModule(), new EventNewsModule(), new EventModeModule(), new MVSceneLoadModule(), new MVStateModule(), listener))
				{
					net.PumpUntil(() => server.User != null);
					GameSystem.RegisterModule(new ClientMV.UI.EventModeSceneModule(false));
					net.PumpUntil(() => listener.List != null);
					var entry = Assert.IsType<ClientMV.UI.EventModeScrollData>(Assert.Single(listener.List.EventModeScrollDataList));
					// The stage list is read right after Dispatch without pumping. This means the
					// group's Initialize must arrive while Dispatch runs.
					new ClientMV.UI.EventModeScrollItem.SelectEventMode { StageGroupId = entry.StageGroupData.Id, IsDailyStage = entry.IsDailyStage }.Dispatch();
					var stage = Assert.Single(listener.Stages.StageScrollDataList);
					// ClearCount is the 1 given as AddEventStage's last argument.
					Assert.Equal(new[] { 400001, 1 }, new[] { stage.StageData.ID, stage.ClearCount });
				}
			}
			finally
			{
				EngineLoop.Quit();
			}
		}

		private class StartPopupListener : Melvezo.Module
		{
			public ClientMV.UI.EventStageUI.Initialize Stages;
			public ClientMV.UI.Modal.ModalModule.OpenEventModeStartMessage Popup;

			[Handler] private void On(ClientMV.UI.EventStageUI.Initialize msg) { Stages = msg; }
			[Handler] private void On(ClientMV.UI.Modal.ModalModule.OpenEventModeStartMessage msg) { Popup = msg; }
		}

		// The result screen's retry after an event stage switches to the event mode (SwitchToEventMode with the stage's group
		// and the stage); the event mode scene (EventModeSceneModule, registered by name) opens that group's stages and the
		// stage's start popup.
		[Fact]
		public void AfterTheResultScreensRetryTheEventModeOpensTheStagesStartPopup()
		{
			LoadData();
			var stage = DB.EventModeDataRepository.GetStageData(400001);
			var user = new UserState(7, "tester", 3);
			// The event stage starts with no clears today.
			user.AddEventStage("400001", stage.MaxClearCount, 0);
			user.AddEventNews("EventStage1", DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 86400, null, (int)DayOfWeeks.All);
			var seen = new StartPopupListener();
			WinAndPress(user, DuelType.OriginalStory, () => DuelFactory.CreateDuel(stage, false), new DuelResultMessage.RetryStage(), net =>
			{
				// The scene module is registered only once the state has reached EventMode, as the
				// switched-to scene would do.
				net.PumpUntil(() => { GameSystem.EndFrame(); EngineLoop.Step(); return GameSystem.FindModule<MVStateModule>().CurrentState == MVStateModule.State.EventMode; });
				Assert.True(GameSystem.DynamicRegisterModule("EventModeSceneModule"));
				net.PumpUntil(() => { GameSystem.EndFrame(); EngineLoop.Step(); return seen.Popup != null; });
			}, new EventModeModule(), new EventNewsModule(), seen);
			Assert.Equal(400001, Assert.Single(seen.Stages.StageScrollDataList).StageData.ID);
			Assert.Equal(400001, seen.Popup.StageID);
		}
	}
}
