using System;
using System.Collections.Generic;
using System.Linq;
using ClientMV;
using ClientMV.Data;
using ClientMV.DuelScene;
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
	// A campaign stage's duel ends: the stage's duel module (DuelFactory.CreateDuelModules: StoryDuelModule) reports it by
	// Finish(result), StoryModule.Finish asks the server's Stage.Finish with the duel's finish record; won, the stage
	// becomes the user's max finished one (StoryHistoryModule) and its first-win reward comes in. A finish without a
	// start playing that stage (here the same stage finished again) is refused and reaches the failed callback.
	[Collection("Engine")]
	public class StageFinishTest
	{
		private class SwitchListener : Module
		{
			public MVStateModule.SwitchToDuel Got;

			[Handler]
			private void On(MVStateModule.SwitchToDuel msg)
			{
				Got = msg;
			}
		}

		private static List<bool?> Play(int finishes, out ServerDataModule data, out RewardData reward)
		{
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
			var stage = DB.CampaignStageDataManager.GetStageDataByID(100000);
			reward = DB.RewardDataRepository.GetRewardData(stage.FirstWinReward);
			var user = new UserState(7, "tester", 3);
			user.AddStages("story", DB.CampaignStageDataManager.stageDataTable.Keys.OrderBy(id => id).Select(id => id.ToString()).ToList());
			user.SetStageRewards("100000", new List<string[]> { new[] { "money", "Gold", reward.RewardGold.ToString() } }, new List<string[]>());
			var server = new ServerDataModule();
			data = server;
			var listener = new SwitchListener();
			var results = new List<bool?>();
			using (var net = new Connected(user, server, new PlayerPrefsModule(), new CardModule(), new DeckModule(), new UserLevelDataModule(), new StoryModule(), new StoryHistoryModule(), listener))
			{
				net.PumpUntil(() => server.User != null);
				DuelFactory.CreateDuel(stage);
				net.PumpUntil(() => listener.Got != null);
				// the build config's server kind and battle config switch (Resources/BuildConfig is not shipped)
				GameSystem.Config.Set("FeatureMatrix", "Release");
				GameSystem.Config.SetBool("UseBattleConfig", true);
				var module = DuelFactory.CreateDuelModules(DuelType.CampaignStage).OfType<DuelModule>().Single();
				GameSystem.RegisterModule(module);
				module.CreateDuel(listener.Got.DuelParameter);
				module.AddDuelAction(new DuelActionGiveUpDuel(module.Duel.MyPlayerNo.GetOppositePlayerNo()));
				for (int i = 0; i < finishes; i++)
				{
					bool? done = null;
					module.Finish(PVPResult.Win, () => done = true, () => done = false);
					net.PumpUntil(() => done != null);
					results.Add(done);
				}
				var maxFinished = new StoryHistoryModule.GetMaxFinishedQuery(DuelType.CampaignStage);
				results.Add(maxFinished.Query() ? maxFinished.LastID == 100000 : (bool?)null);
			}
			return results;
		}

		[Fact]
		public void AWonStageIsRecordedAsFinishedAndGivesItsReward()
		{
			Assert.Equal(new bool?[] { true, true }, Play(1, out ServerDataModule data, out RewardData reward));
			Assert.Equal(reward.RewardGold, data.User.Money.ReadByKey(MoneyType.Gold).free);
		}

		[Fact]
		public void AFinishWithoutAStartPlayingTheStageReachesTheFailedCallback()
		{
			Assert.Equal(new bool?[] { true, false, true }, Play(2, out _, out _));
		}
	}
}
