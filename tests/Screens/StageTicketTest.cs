using System;
using System.Collections.Generic;
using System.Linq;
using ClientMV;
using ClientMV.Data;
using ClientMV.UI.Modal;
using ClientMV.UI.SpecialMission;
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
	// The special mission's stage popup (StageStartPopup.InstantComplete) and the instant-clear result popup dispatch
	// InstantCompleteModule.UseInstantTicket: StoryModule.UseInstantTicket sends Stage.UseInstantTicket ("special"); on its
	// answer the stage's rewards (the STAGE_REWARD receipts RewardModule pops) open the instant-clear result popup.
	[Collection("Engine")]
	public class StageTicketTest
	{
		private class PopupListener : Module
		{
			public ModalModule.OpenInstantCompleteResultPopup Opened;

			[Handler]
			private void On(ModalModule.OpenInstantCompleteResultPopup msg)
			{
				Opened = msg;
			}
		}

		// Special mission 200001 was won with the stars given; two tickets are used on it (the user has three).
		private static ModalModule.OpenInstantCompleteResultPopup UseTickets(List<bool> stars, out ServerDataModule data)
		{
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
			var user = new UserState(7, "tester", 3);
			user.AddStages("special", new List<string> { "200001", "200002" });
			user.StartStage("special", "200001");
			user.FinishStage("special", "200001", true, stars);
			user.SetStageRewards("200001", new List<string[]>(), new List<string[]> { new[] { "money", "Gold", "40" } });
			user.AddMoney("InstantCompleteTicket", 3);
			data = new ServerDataModule();
			var popups = new PopupListener();
			using (var net = new Connected(user, data, new PlayerPrefsModule(), new MailModule(), new RewardModule(), new StoryModule(), new InstantCompleteModule(), popups))
			{
				var server = data;
				net.PumpUntil(() => server.User != null);
				string refused = null;
				UnityEngine.Application.LogCallback onLog = (text, trace, type) => refused = text.StartsWith("Story.UseInstantTicketAsync is Failed") ? text : refused;
				UnityEngine.Application.logMessageReceived += onLog;
				new InstantCompleteModule.UseInstantTicket { StageID = 200001, Count = 2 }.Dispatch();
				net.PumpUntil(() => popups.Opened != null || refused != null);
				UnityEngine.Application.logMessageReceived -= onLog;
				return popups.Opened;
			}
		}

		[Fact]
		public void TicketsClearAStageWithoutPlayingAndGiveItsRewardEachTime()
		{
			var opened = UseTickets(new List<bool> { true, true, true }, out ServerDataModule data);
			Assert.Equal(1, data.User.Money.ReadByKey(MoneyType.InstantCompleteTicket).free);
			Assert.Equal(80, data.User.Money.ReadByKey(MoneyType.Gold).free);
			Assert.Equal(new[] { 40, 40 }, opened.RewardList.SelectMany(r => r).Select(r => r.Count));
		}

		// a stage won without all three objectives is refused: no ticket is taken and no result shows
		[Fact]
		public void AStageNotClearedWithAllObjectivesIsRefused()
		{
			Assert.Null(UseTickets(new List<bool> { true, false, true }, out ServerDataModule data));
			Assert.Equal(3, data.User.Money.ReadByKey(MoneyType.InstantCompleteTicket).free);
			Assert.Null(data.User.Money.ReadByKey(MoneyType.Gold));
		}
	}
}
