using System;
using System.Collections.Generic;
using System.Linq;
using ClientMV;
using ClientMV.Data;
using ClientMV.DuelScene;
using ClientMV.Presentation;
using ClientMV.Protocol;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Action;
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
	// A campaign stage's duel ends: on the end presentation's ShowDuelResultMessage the duel scene (DuelSceneMainModule) has
	// the stage's duel module (DuelFactory.CreateDuelModules: StoryDuelModule) report it by Finish(result), then sends the
	// DuelEndMessage that leads to the result scene. StoryModule.Finish asks the server's Stage.Finish with the duel's finish record; won, the stage
	// becomes the user's max finished one (StoryHistoryModule) and its first-win reward comes in. A finish without a
	// start playing that stage (here the same stage finished again) is refused and reaches the failed callback.
	[Collection("Engine")]
	public class StageFinishTest
	{
		private class SwitchListener : Module
		{
			public MVStateModule.SwitchToDuel Got;
			public DuelSceneEndModule.DuelEndMessage End;

			[Handler]
			private void On(MVStateModule.SwitchToDuel msg)
			{
				Got = msg;
			}

			[Handler]
			private void On(DuelSceneEndModule.DuelEndMessage msg)
			{
				End = msg;
			}
		}

		private static void LoadData()
		{
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
		}

		// The stage's first-win gold, as the server gives it
		private static int FirstWinGold(UserState user, StageDataBase stage)
		{
			int gold = DB.RewardDataRepository.GetRewardData(stage.FirstWinReward).RewardGold;
			user.SetStageRewards(stage.ID.ToString(), new List<string[]> { new[] { "money", "Gold", gold.ToString() } }, new List<string[]>());
			return gold;
		}

		// Starts the stage's duel (start, as its screen does), the opponent (or, conceding, the player) gives up and the end
		// presentation's result is sent; then the duel module's Finish is called again finishes - 1 times. Returns whether the duel ended won, each later
		// finish's result, and what check reads of the user afterwards.
		private static List<bool?> Play(UserState user, DuelType type, Action start, int finishes, bool concede, Func<bool> check, out ServerDataModule data, params IModule[] modules)
		{
			var server = new ServerDataModule();
			data = server;
			var listener = new SwitchListener();
			var results = new List<bool?>();
			using (var net = new Connected(user, new IModule[] { server, new PlayerPrefsModule(), new CardModule(), new DeckModule(), new UserLevelDataModule(), listener }.Concat(modules).ToArray()))
			{
				net.PumpUntil(() => server.User != null);
				start();
				net.PumpUntil(() => listener.Got != null);
				// the build config's server kind and battle config switch (Resources/BuildConfig is not shipped)
				GameSystem.Config.Set("FeatureMatrix", "Release");
				GameSystem.Config.SetBool("UseBattleConfig", true);
				var module = DuelFactory.CreateDuelModules(type).OfType<DuelModule>().Single();
				GameSystem.RegisterModule(module);
				module.CreateDuel(listener.Got.DuelParameter);
				var main = new DuelSceneMainModule();
				GameSystem.RegisterModule(main);
				main.StartDuel(module.Duel.MyPlayerNo, listener.Got.DuelSceneParameter);
				module.AddDuelAction(new DuelActionGiveUpDuel(concede ? module.Duel.MyPlayerNo : module.Duel.MyPlayerNo.GetOppositePlayerNo()));
				// the duel's end presentation (ShowDuelResultShot) sends the result; reported, the duel ends for the result scene
				new ShowDuelResultMessage { Result = concede ? PVPResult.Concede : PVPResult.Win }.Dispatch();
				net.PumpUntil(() => listener.End != null);
				results.Add(listener.End.IsWin);
				for (int i = 1; i < finishes; i++)
				{
					bool? done = null;
					module.Finish(PVPResult.Win, () => done = true, () => done = false);
					net.PumpUntil(() => done != null);
					results.Add(done);
				}
				results.Add(check());
			}
			return results;
		}

		private static List<bool?> PlayCampaign(int finishes, bool concede, out ServerDataModule data, out int gold)
		{
			LoadData();
			var stage = DB.CampaignStageDataManager.GetStageDataByID(100000);
			var user = new UserState(7, "tester", 3);
			user.AddStages("story", DB.CampaignStageDataManager.stageDataTable.Keys.OrderBy(id => id).Select(id => id.ToString()).ToList());
			gold = FirstWinGold(user, stage);
			var maxFinished = new StoryHistoryModule.GetMaxFinishedQuery(DuelType.CampaignStage);
			return Play(user, DuelType.CampaignStage, () => DuelFactory.CreateDuel(stage), finishes, concede,
				() => maxFinished.Query() && maxFinished.LastID == 100000, out data, new StoryModule(), new StoryHistoryModule());
		}

		[Fact]
		public void AWonStageIsRecordedAsFinishedAndGivesItsReward()
		{
			Assert.Equal(new bool?[] { true, true }, PlayCampaign(1, false, out ServerDataModule data, out int gold));
			Assert.Equal(gold, data.User.Money.ReadByKey(MoneyType.Gold).free);
		}

		[Fact]
		public void AFinishWithoutAStartPlayingTheStageReachesTheFailedCallback()
		{
			Assert.Equal(new bool?[] { true, false, true }, PlayCampaign(2, false, out _, out _));
		}

		// Conceded, the duel module cancels the stage (Stage.Cancel): the duel ends lost and the stage stays unfinished, no longer playing.
		[Fact]
		public void AConcededStageIsCancelledAndNotFinished()
		{
			Assert.Equal(new bool?[] { false, false }, PlayCampaign(1, true, out ServerDataModule data, out _));
			Assert.Null(data.User.Stage.ReadByKey(EnumImpl<StageType>.FromRawValue("story")).nowPlaying);
		}

		// An event stage's duel module (EventModeDuelModule) reports through EventModeModule.Finish (EventStage.Finish): the
		// stage counts a clear (EventModeModule.IsCleaerQuery) and gives its reward.
		[Fact]
		public void AWonEventStageCountsAClearAndGivesItsReward()
		{
			LoadData();
			var stage = DB.EventModeDataRepository.GetStageData(400001);
			var user = new UserState(7, "tester", 3);
			user.AddEventStage("400001", stage.MaxClearCount, 0);
			int gold = FirstWinGold(user, stage);
			Assert.Equal(new bool?[] { true, true }, Play(user, DuelType.OriginalStory, () => DuelFactory.CreateDuel(stage, false), 1, false,
				() => new EventModeModule.IsCleaerQuery { StageId = 400001 }.Query(), out ServerDataModule data, new EventModeModule()));
			Assert.Equal(gold, data.User.Money.ReadByKey(MoneyType.Gold).free);
		}
	}
}
