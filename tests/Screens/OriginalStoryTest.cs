using System;
using System.Linq;
using ClientMV;
using ClientMV.Data;
using ClientMV.DuelScene;
using ClientMV.Presentation;
using ClientMV.Protocol;
using ClientMV.UI.OriginalStory;
using EvtaRel;
using EvtaRel.Duel.Action;
using GameServer;
using IxmeZa;
using Melvezo;
using SELRINOR.Network;
using Tests.DuelScene;
using Tests.Network;
using Xunit;
using Assert = Xunit.Assert;
using DuelType = EvtaRel.Duel.DuelType;

namespace Tests.Screens
{
	// The original story's screen (OriginalStoryModule, registered by its scene) lists the comics with each one's progress
	// (OriginalStoryDataManager.LoadProgress, from the "comics" stage row's max finished stage); the stage list's start button
	// sends OriginalStoryMessage.StartStage: DuelFactory.CreateDuel(OriginalStoryStageData) starts it by StoryModule (Stage.Start
	// "comics"). The duel (DuelType.OriginalStory) reports a win by Stage.Finish, and the list opened again shows the next stage open.
	[Collection("Engine")]
	public class OriginalStoryTest
	{
		private class Listener : Module
		{
			public OriginalStoryMessage.InitStoryList List;
			public MVStateModule.SwitchToDuel Got;
			public MVStateModule.SwitchToDuelResult Result;

			[Handler]
			private void On(OriginalStoryMessage.InitStoryList msg)
			{
				List = msg;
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

		// Starts the comics' next stage from the list, plays its duel to a win or a concession; returns the progress shown
		// before and after, and the result screen's message
		private static int[] Play(bool win, out MVStateModule.SwitchToDuelResult result, out StageRow row)
		{
			// There is no constructor here, so each run loads the data tables itself.
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
			var user = new UserState(7, "tester", 3);
			// Every stage id, in ascending order, is made a "comics" stage of the user.
			user.AddStages("comics", DB.OriginalStoryDataManager.StageDataTable.Keys.OrderBy(id => id).Select(id => id.ToString()).ToList());
			var server = new ServerDataModule();
			var listener = new Listener();
			using (new DuelStartTest.SceneOnLoad())
			using (var net = new Connected(user, server, new PlayerPrefsModule(), new CardModule(), new DeckModule(), new UserLevelDataModule(),
				new MailModule(), new RewardModule(), new DuelSceneEndModule(), new StoryModule(), new StoryHistoryModule(), listener, new MVSceneLoadModule(), new MVStateModule()))
			{
				net.PumpUntil(() => server.User != null);
				var screen = new OriginalStoryModule();
				GameSystem.RegisterModule(screen);
				// The list can be read without pumping because the screen sends InitStoryList
				// while it registers.
				var comics = listener.List.ComicsDataTable[1];
				int before = comics.ProgressedStage;
				// The progress is also the index of the next stage: with 0 stages finished, the
				// next one is Stages[0].
				new OriginalStoryMessage.StartStage { StageData = comics.Stages[before] }.Dispatch();
				net.PumpUntil(() => listener.Got != null);

				// the duel scene opens the duel, the opponent (or the player) gives up and the end presentation sends the result
				var module = DuelStartTest.Opened(net);
				// If the opponent gives up, the player wins; if the player gives up, it is a
				// concession.
				module.AddDuelAction(new DuelActionGiveUpDuel(win ? module.Duel.MyPlayerNo.GetOppositePlayerNo() : module.Duel.MyPlayerNo));
				DuelStartTest.Frames(net, () => listener.Result != null);

				GameSystem.UnregisterModule(screen);
				// A new screen sends the list again, replacing listener.List, this time with the
				// progress stored after the duel.
				GameSystem.RegisterModule(new OriginalStoryModule());
				result = listener.Result;
				row = server.User.Stage.ReadByKey(EnumImpl<StageType>.FromRawValue("comics"));
				return new[] { before, listener.List.ComicsDataTable[1].ProgressedStage };
			}
		}

		[Fact]
		public void AWonStageOpensTheComicsNextStage()
		{
			Assert.Equal(new[] { 0, 1 }, Play(true, out MVStateModule.SwitchToDuelResult result, out _));
			Assert.Equal(new bool?[] { true, true }, new bool?[] { result.IsWin, result.StageData.ID == 401001 });
		}

		// conceded, the stage is cancelled (Stage.Cancel "comics"): no longer playing, and not finished
		[Fact]
		public void AConcededStageIsCancelledAndOpensNothing()
		{
			Assert.Equal(new[] { 0, 0 }, Play(false, out _, out StageRow row));
			Assert.Null(row.nowPlaying);
		}
	}
}
