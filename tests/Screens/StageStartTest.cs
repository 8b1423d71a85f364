/*
 * Start logs a user in and calls DuelFactory.CreateDuel for one stage. It returns either the
 * SwitchToDuel message or null. A refused start dispatches no message, so Start also watches
 * Unity's log and stops pumping at a line beginning "Story.StartAsync is Failed". Stage 100000
 * starts; stage 100002 is refused.
 */
using System;
using System.Linq;
using ClientMV;
using ClientMV.Data;
using ClientMV.DuelScene;
using EvtaRel;
using GameServer;
using IxmeZa;
using Melvezo;
using SELRINOR.Network;
using Tests.Network;
using Xunit;
using Assert = Xunit.Assert;

namespace Tests.Screens
{
	// The world map (WorldmapMainModule.StartStageInternal) starts a campaign stage by DuelFactory.CreateDuel(CampaignStageData):
	// StoryModule.Start asks the server's Stage.Start ("story"); on its answer the duel for that stage is made from the
	// stage data and MVStateModule.SwitchToDuel dispatched. The server opens the first stage, then each after a finished one.
	[Collection("Engine")]
	public class StageStartTest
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

		private static MVStateModule.SwitchToDuel Start(int stageId, out CampaignStageData stage)
		{
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
			var user = new UserState(7, "tester", 3);
			// Every campaign stage id is registered in sorted order, so 100002 is a known stage
			// that is refused for not being open yet.
			user.AddStages("story", DB.CampaignStageDataManager.stageDataTable.Keys.OrderBy(id => id).Select(id => id.ToString()).ToList());
			var data = new ServerDataModule();
			var listener = new SwitchListener();
			using (var net = new Connected(user, data, new PlayerPrefsModule(), new CardModule(), new DeckModule(), new UserLevelDataModule(), new StoryModule(), listener))
			{
				net.PumpUntil(() => data.User != null);
				stage = DB.CampaignStageDataManager.GetStageDataByID(stageId);
				string refused = null;
				// A matching log line is stored in refused; any other line leaves refused as it
				// was.
				UnityEngine.Application.LogCallback onLog = (text, trace, type) => refused = text.StartsWith("Story.StartAsync is Failed") ? text : refused;
				UnityEngine.Application.logMessageReceived += onLog;
				DuelFactory.CreateDuel(stage);
				// Either outcome ends the pump, since a refusal's log line is the only signal that
				// no switch is coming.
				net.PumpUntil(() => listener.Got != null || refused != null);
				// The handler is removed before returning so later log lines do not reach this
				// closure.
				UnityEngine.Application.logMessageReceived -= onLog;
				return listener.Got;
			}
		}

		[Fact]
		public void TheFirstCampaignStageStartsItsDuelWhenTheServerAnswers()
		{
			var msg = Start(100000, out CampaignStageData stage);
			Assert.NotNull(msg);
			Assert.Equal(100000, msg.DuelParameter.stageID);
			// Only card names are compared, and the opponent's seat is taken as the opposite of
			// MyPlayerNo rather than a fixed player.
			Assert.Equal(stage.OpponentDeck.Cards.Select(c => c.CardName),
				msg.DuelParameter.GetDeckInfo(msg.DuelParameter.MyPlayerNo.GetOppositePlayerNo()).Cards.Select(c => c.CardName));
		}

		[Fact]
		public void AStageNotYetOpenIsRefusedAndNoDuelStarts()
		{
			// Null means the log hook ended the pump without any switch being dispatched.
			Assert.Null(Start(100002, out _));
		}
	}
}
