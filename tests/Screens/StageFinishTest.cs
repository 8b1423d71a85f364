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
using Tests.DuelScene;
using Tests.Network;
using Xunit;
using Assert = Xunit.Assert;
using DuelType = EvtaRel.Duel.DuelType;

namespace Tests.Screens
{
	// A stage's duel ends: on the end presentation's ShowDuelResultMessage the duel scene (DuelSceneMainModule) has the
	// stage's duel module (DuelFactory.CreateDuelModules) report the result by Finish, then sends the DuelEndMessage on
	// which DuelSceneEndModule switches to the result scene with the stage's rewards (the receipts RewardModule pops).
	// A campaign stage (StoryDuelModule -> StoryModule.Finish -> Stage.Finish): won, it becomes the user's max finished
	// stage (StoryHistoryModule) and its first-win reward comes in; conceded, it is cancelled (Stage.Cancel); a finish
	// without a start playing that stage (here the same stage finished again) is refused and reaches the failed callback.
	[Collection("Engine")]
	public class StageFinishTest
	{
		private class SwitchListener : Module
		{
			public MVStateModule.SwitchToDuel Got;
			public MVStateModule.SwitchToDuelResult Result;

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

		private static void LoadData()
		{
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
		}

		// The stage's first-win reward row's gold and card, as the server gives them; returns them as the result shows them
		private static string[] FirstWinReward(UserState user, StageDataBase stage)
		{
			// The reward row is the stage's FirstWinReward; the server is told to give its gold
			// and its first card.
			var reward = DB.RewardDataRepository.GetRewardData(stage.FirstWinReward);
			user.SetStageRewards(stage.ID.ToString(), new List<string[]> { new[] { "money", "Gold", reward.RewardGold.ToString() },
				new[] { "card", reward.BasicRewardName1, reward.BasicRewardCount1.ToString() } }, new List<string[]>());
			// Formatted as "name count", the same way the result's rewards are joined at the end
			// of Play.
			return new[] { "Gold " + reward.RewardGold, reward.BasicRewardName1 + " " + reward.BasicRewardCount1 };
		}

		// Starts the stage's duel (start, as its screen does), the opponent (or, conceding, the player) gives up and the end
		// presentation's result is sent; then the duel module's Finish is called again finishes - 1 times. Returns whether the
		// result scene shows a win, each later finish's result and the checks of the user afterwards; rewards: the result's.
		private static List<bool?> Play(UserState user, DuelType type, Action start, int finishes, bool concede, Func<ServerDataModule, bool>[] checks, out List<string> rewards, params IModule[] modules)
		{
			var server = new ServerDataModule();
			var listener = new SwitchListener();
			var results = new List<bool?>();
			var common = new IModule[] { server, new PlayerPrefsModule(), new CardModule(), new DeckModule(), new UserLevelDataModule(), new MailModule(), new RewardModule(), new DuelSceneEndModule(), listener };
			using (new DuelStartTest.SceneOnLoad(type == DuelType.CampaignStage))
			using (var net = new Connected(user, common.Concat(modules).Concat(new IModule[] { new MVSceneLoadModule(), new MVStateModule() }).ToArray()))
			{
				net.PumpUntil(() => server.User != null);
				start();
				var module = type == DuelType.CampaignStage ? DuelStartTest.Confirmed(net) : DuelStartTest.Opened(net);
				module.AddDuelAction(new DuelActionGiveUpDuel(concede ? module.Duel.MyPlayerNo : module.Duel.MyPlayerNo.GetOppositePlayerNo()));
				DuelStartTest.Frames(net, () => listener.Result != null);
				results.Add(listener.Result.IsWin);
				// Runs finishes - 1 extra Finish calls, so 1 adds none and 2 adds one, whose
				// outcome is added as the second entry.
				for (int i = 1; i < finishes; i++)
				{
					bool? done = null;
					module.Finish(PVPResult.Win, () => done = true, () => done = false);
					net.PumpUntil(() => done != null);
					results.Add(done);
				}
				// The checks' answers follow the win flag and the extra finishes, in the order
				// given.
				results.AddRange(checks.Select(check => (bool?)check(server)));
			}
			// Read after the connection is disposed; the listener still holds the last result it
			// got.
			rewards = listener.Result.RewardResult.Rewards.SelectMany(r => r).Select(r => r.ProductName + " " + r.Count).ToList();
			return results;
		}

		// checks: the stage is the max finished one, the reward's gold and card came in, the stage is no longer playing
		private static List<bool?> PlayCampaign(int finishes, bool concede, out List<string> rewards, out string[] reward)
		{
			LoadData();
			var stage = DB.CampaignStageDataManager.GetStageDataByID(100000);
			var user = new UserState(7, "tester", 3);
			// Every campaign stage row is handed over in id order; which of them are open is up to
			// the server.
			user.AddStages("story", DB.CampaignStageDataManager.stageDataTable.Keys.OrderBy(id => id).Select(id => id.ToString()).ToList());
			// Copied into a local because C# lambdas cannot capture an out parameter, and the
			// checks below need the reward.
			string[] given = reward = FirstWinReward(user, stage);
			var maxFinished = new StoryHistoryModule.GetMaxFinishedQuery(DuelType.CampaignStage);
			return Play(user, DuelType.CampaignStage, () => DuelFactory.CreateDuel(stage), finishes, concede, new Func<ServerDataModule, bool>[]
			{
				data => maxFinished.Query() && maxFinished.LastID == 100000,
				data => "Gold " + data.User.Money.ReadByKey(MoneyType.Gold)?.free == given[0]
					&& data.User.Card.ReadByKey(CardName.FromRawValue(given[1].Split(' ')[0])) != null,
				data => data.User.Stage.ReadByKey(EnumImpl<StageType>.FromRawValue("story")).nowPlaying == null,
			}, out rewards, new StoryModule(), new StoryHistoryModule(), new ClientMV.UI.Modal.ModalModule());
		}

		[Fact]
		public void AWonStageIsRecordedAsFinishedAndGivesItsReward()
		{
			// Win, max finished, reward received, stage no longer playing.
			Assert.Equal(new bool?[] { true, true, true, true }, PlayCampaign(1, false, out List<string> rewards, out string[] reward));
			Assert.Equal(reward, rewards);
		}

		[Fact]
		public void AFinishWithoutAStartPlayingTheStageReachesTheFailedCallback()
		{
			// The second finish has no start playing the stage, so it fails; the three checks
			// still hold from the first finish.
			Assert.Equal(new bool?[] { true, false, true, true, true }, PlayCampaign(2, false, out _, out _));
		}

		[Fact]
		public void AConcededStageIsCancelledAndNotFinished()
		{
			// Not a win, not the max finished stage and no reward; nowPlaying is still cleared,
			// because the stage was cancelled.
			Assert.Equal(new bool?[] { false, false, false, true }, PlayCampaign(1, true, out List<string> rewards, out _));
			Assert.Empty(rewards);
		}

		// An event stage's duel module (EventModeDuelModule) reports through EventModeModule.Finish (EventStage.Finish): the
		// stage counts a clear (EventModeModule.IsCleaerQuery) and gives its reward (the receipt under eventStageId).
		[Fact]
		public void AWonEventStageCountsAClearAndGivesItsReward()
		{
			LoadData();
			var stage = DB.EventModeDataRepository.GetStageData(400001);
			var user = new UserState(7, "tester", 3);
			user.AddEventStage("400001", stage.MaxClearCount, 0);
			string[] reward = FirstWinReward(user, stage);
			// An event stage is played with DuelType.OriginalStory, so Play takes its non-campaign
			// path.
			Assert.Equal(new bool?[] { true, true }, Play(user, DuelType.OriginalStory, () => DuelFactory.CreateDuel(stage, false), 1, false,
				new Func<ServerDataModule, bool>[] { data => new EventModeModule.IsCleaerQuery { StageId = 400001 }.Query() },
				out List<string> rewards, new EventModeModule()));
			Assert.Equal(reward, rewards);
		}
	}
}
