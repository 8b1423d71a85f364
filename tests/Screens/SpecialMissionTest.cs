using System;
using System.Collections.Generic;
using System.Linq;
using ClientMV;
using ClientMV.Data;
using ClientMV.DuelScene;
using ClientMV.Presentation;
using ClientMV.Protocol;
using ClientMV.UI.SpecialMission;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Action;
using GameServer;
using IxmeZa;
using Melvezo;
using SELRINOR.Network;
using Tests.DuelScene;
using Tests.Network;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using Assert = Xunit.Assert;
using DuelType = EvtaRel.Duel.DuelType;
using StageState = ClientMV.Data.StageState;

namespace Tests.Screens
{
	// The special mission screen (SpecialMissionSceneModule) starts the stage its popup's start button names
	// (RequestSpecialMissionStart -> DuelFactory.CreateDuel: Stage.Start "special", a SpecialMissionDuelSceneParameter).
	// The duel's StoryDuelModule sets up the stage's sub-objectives (Data/SubQuestData) and checks them as actions are
	// added; its Finish sends their results as the stars, which the server keeps in the stage's history row, and the
	// special mission data (SpecialMissionDataManager, on the "special" stage row's update) opens the next stage.
	[Collection("Engine")]
	public class SpecialMissionTest
	{
		private class SwitchListener : Module
		{
			public MVStateModule.SwitchToDuel Got;
			public MVStateModule.SwitchToDuelResult Result;
			public SpecialMissionUI.SpecialMissionUIInitialize Screen;

			[Handler]
			private void On(SpecialMissionUI.SpecialMissionUIInitialize msg)
			{
				Screen = msg;
			}

			[Handler]
			private void On(MVStateModule.SwitchToDuel msg)
			{
				Got = msg;
			}

			[Handler]
			private void On(MVStateModule.SwitchToDuelResult msg)
			{
				Result = msg;
			}
		}

		// Plays stage 200001 (objectives: not attacked, opponent leader down in 10 turns, no card switched): before the
		// opponent gives up, replace switches the player's first hand card (in its main phase). Returns the stage's history
		// row and the state of the next stage (200002) as the screen, opened again after the result, lists it.
		private static StageHistoryRow Play(bool replace, out StageState next)
		{
			var user = new UserState(7, "tester", 3);
			user.AddStages("special", new List<string> { "200001", "200002" });
			user.AddCard("Dummy", 1);
			user.AddCard("SpiderManPeterParker", 1);
			user.AddDeck("Deck 1", "PlayerMale01", Enumerable.Repeat("Dummy", 3).Concat(Enumerable.Repeat("SpiderManPeterParker", 9)).ToList());
			var server = new ServerDataModule();
			var listener = new SwitchListener();
			// Started with the MainUI scene; the finally block below always quits the loop, even
			// when an assert fails.
			EngineLoop.Start("SpecialMissionTest", "MainUI");
			// Hooked before the duel scene loads so that scene gets built, and unhooked in finally
			// so later tests do not build it.
			SceneManager.sceneLoaded += DuelStartTest.BuildDuelScene;
			try
			{
			using (var net = new Connected(user, server, new PlayerPrefsModule(), new CardModule(), new DeckModule(), new UserLevelDataModule(),
				new MailModule(), new RewardModule(), new DuelSceneEndModule(), listener, new StoryModule(), new StoryHistoryModule(), new MVSceneLoadModule(), new MVStateModule()))
			{
				net.PumpUntil(() => server.User != null);
				// the game's data, loaded after login as the asset step does (SpecialMissionDataManager follows the stage rows)
				BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
				DB.PreAssetBundleInit();
				DB.PostAssetBundleInit();
				var screen = new SpecialMissionSceneModule();
				GameSystem.RegisterModule(screen);
				// the stage popup's deck (StageStartPopup.InitializeDeck / SetDeck): the current deck
				var decks = GameSystem.FindModule<DeckModule>();
				decks.InitCurrentDeck(ClientMV.DeckEditor.DeckType.Default);
				decks.ScriptedDeckInfo = decks.CurrentDeckInfo;
				new SpecialMissionMessage.RequestSpecialMissionStart { StageID = 200001 }.Dispatch();
				// Each pump ends a frame and steps the engine so scene loads and presentation move
				// on; it stops once the DuelModule holds a duel.
				net.PumpUntil(() => { GameSystem.EndFrame(); EngineLoop.Step(); return GameSystem.FindModule<DuelModule>()?.Duel != null; });
				var module = GameSystem.FindModule<DuelModule>();
				if (replace)
				{
					// Waits for the main phase with nothing left in the scheduler, so the replace
					// is added once the phase has settled.
					net.PumpUntil(() => { GameSystem.EndFrame(); EngineLoop.Step(); return module.Duel.Phase == Phase.MainPhase && Scheduler.IsEmpty(); });
					// Needs at least one card in hand; the first hand card is the one switched.
					module.AddDuelAction(new ReplaceCard(module.Duel.MyPlayerNo, new List<int> { module.Duel.UserPlayer.GetHand()[0] }));
				}
				// The opponent gives up, so the player wins the stage.
				module.AddDuelAction(new DuelActionGiveUpDuel(module.Duel.MyPlayerNo.GetOppositePlayerNo()));
				net.PumpUntil(() => { GameSystem.EndFrame(); EngineLoop.Step(); return listener.Result != null; });
				// The screen is registered again so it sends a fresh SpecialMissionUIInitialize;
				// the listener keeps the last one, which shows the state after the result.
				GameSystem.UnregisterModule(screen);
				GameSystem.RegisterModule(new SpecialMissionSceneModule());
				// Chapter index 1 at Normal difficulty is where stage 200002 is listed.
				next = listener.Screen.ChapterDataListTable[1].Single(c => c.Difficulty == StageDifficulty.Normal).Missions.Single(m => m.ID == 200002).ClearData.State;
				return GameSystem.FindModule<StoryHistoryModule>().GetSubQuestInfo(200001);
			}
			}
			finally
			{
				SceneManager.sceneLoaded -= DuelStartTest.BuildDuelScene;
				// Drops this folder entry so later tests in the collection start without it.
				UnityEngine.Resources.Folder.Remove("Prefabs/UI/Character");
				EngineLoop.Quit();
			}
		}

		[Fact]
		public void AWonStageKeepsTheStarsOfItsObjectivesMetAndOpensTheNextStage()
		{
			var history = Play(false, out StageState next);
			// The give-up win meets the first and third objectives but not the second.
			Assert.Equal(new[] { true, false, true }, new[] { history.star1, history.star2, history.star3 });
			// After the win, the next stage is open to clear.
			Assert.Equal(StageState.ToClear, next);
		}

		// ClearWithoutSwitchingCards fails as soon as a card is switched: the win gives no star for it
		[Fact]
		public void AnObjectiveBrokenDuringTheDuelGivesNoStar()
		{
			var history = Play(true, out _);
			Assert.Equal(new[] { true, false, false }, new[] { history.star1, history.star2, history.star3 });
		}
	}
}
