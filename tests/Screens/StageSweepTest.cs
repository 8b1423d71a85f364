using System;
using System.Linq;
using ClientMV;
using ClientMV.Data;
using ClientMV.Roguelike;
using IxmeZa;
using GameServer;
using Melvezo;
using SELRINOR.Network;
using Tests.Network;
using Xunit;
using Assert = Xunit.Assert;
using StageState = ClientMV.Data.StageState;

namespace Tests.Screens
{
	// Faults found by the roguelike / world map / stage sweep: each test takes the job that failed.
	[Collection("Engine")]
	public class StageSweepTest
	{
		// The roguelike's card reward (ReviseDeckPopup.Initialize after a won duel or a revise cut) draws MAX_REVISABLE_CARD_COUNT
		// new cards, each of a rarity rolled by the run's dice (Common..Epic) from its card pool; a rarity with no card in the
		// pool threw (Data/CardData had no Uncommon card of the pool).
		[Fact]
		public void TheRoguelikeCardRewardDrawsCardsOfEveryRarity()
		{
			// Starts from an empty GameSystem. The finally block unregisters every module and
			// cleans up, so later tests in the Engine collection start clean.
			GameSystem.Cleanup();
			GameSystem.Initialize();
			try
			{
				BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
				DB.PreAssetBundleInit();
				DB.PostAssetBundleInit();
				Assert.True(GameSystem.DynamicRegisterModule("RoguelikeModule"));
				new MVStateModule.SwitchToRoguelike().Dispatch();
				var run = GameSystem.FindModule<RoguelikeModule>();
				// Seeds Unity's random, so the rarity rolls of the ten draws are the same on every
				// run.
				UnityEngine.Random.InitState(1);
				// Ten draws, so several rarity rolls are covered and not just the first.
				for (int i = 0; i < 10; i++)
					Assert.Equal(RoguelikeModule.MAX_REVISABLE_CARD_COUNT, run.GetRevisableCardNames().Length);
			}
			finally
			{
				GameSystem.UnregisterAllModules();
				GameSystem.Cleanup();
			}
		}

		// The world map shows each campaign stage as its ClearData.State, which CampaignStageDataManager.LoadProgress sets from the
		// user's story history when the server's story row changes. A player who has finished no stage yet, having started the
		// first (StoryModule's Stage.Start), has that stage to clear and the rest locked, as the server opens them; the rest
		// stayed at the data's default (ToClear: open).
		[Fact]
		public void BeforeAnyStageIsFinishedTheCampaignStagesAfterTheFirstAreLocked()
		{
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			var user = new UserState(7, "tester", 3);
			var data = new ServerDataModule();
			bool started = false;
			using (var net = new Connected(user, data, new PlayerPrefsModule(), new CardModule(), new DeckModule(), new UserLevelDataModule(), new StoryModule(), new StoryHistoryModule()))
			{
				// the boot loads the data (CampaignStageDataManager listens to the story rows) before the login
				DB.PreAssetBundleInit();
				DB.PostAssetBundleInit();
				// Added after the data load because it needs the stage table's keys, and before
				// the login so the login sees these rows.
				user.AddStages("story", DB.CampaignStageDataManager.stageDataTable.Keys.OrderBy(id => id).Select(id => id.ToString()).ToList());
				net.PumpUntil(() => data.User != null);
				GameSystem.FindModule<StoryModule>().Start(EvtaRel.Duel.DuelType.CampaignStage, StageDifficulty.Normal, 100000, 0, () => started = true, null);
				net.PumpUntil(() => started);
				// Only the started first stage is to clear; the two after it stay locked.
				Assert.Equal(new[] { StageState.ToClear, StageState.NotCleared, StageState.NotCleared },
					new[] { 100000, 100001, 100002 }.Select(id => DB.CampaignStageDataManager.GetStageDataByID(id).ClearData.State));
			}
		}

		// The original story's screen before any comics stage is finished: the stages after the first are locked
		// (OriginalStoryDataManager.LoadProgress returned after opening the first, and the rest kept the data's default, open).
		[Fact]
		public void BeforeAnyComicsStageIsFinishedTheStagesAfterTheFirstAreLocked()
		{
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
			var data = new ServerDataModule();
			using (var net = new Connected(new UserState(7, "tester", 3), data, new PlayerPrefsModule(), new StoryHistoryModule()))
			{
				net.PumpUntil(() => data.User != null);
				GameSystem.RegisterModule(new ClientMV.UI.OriginalStory.OriginalStoryModule());
				// The first comics stage is to clear and the next one is locked.
				Assert.Equal(new[] { StageState.ToClear, StageState.NotCleared },
					new[] { 401001, 401002 }.Select(id => DB.OriginalStoryDataManager.StageDataTable[id].ClearData.State));
			}
		}
	}
}
