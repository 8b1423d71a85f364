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
		/// <summary>
		/// Keeps the last result popup request it receives; it stays null when the server refuses
		/// the tickets.
		/// </summary>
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
			// The stage and reward data are read from the test binaries' folder. This happens
			// before any module is connected.
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
			var user = new UserState(7, "tester", 3);
			user.AddStages("special", new List<string> { "200001", "200002" });
			user.StartStage("special", "200001");
			// The stars decide the outcome. All three true lets the tickets be used, and any false
			// gets the request refused.
			user.FinishStage("special", "200001", true, stars);
			// Each clear pays 40 Gold, so two tickets give 80 Gold and two reward entries of 40.
			user.SetStageRewards("200001", new List<string[]>(), new List<string[]> { new[] { "money", "Gold", "40" } });
			// The user holds three tickets, so using two leaves one.
			user.AddMoney("InstantCompleteTicket", 3);
			data = new ServerDataModule();
			var popups = new PopupListener();
			using (var net = new Connected(user, data, new PlayerPrefsModule(), new MailModule(), new RewardModule(), new StoryModule(), new InstantCompleteModule(), popups))
			{
				// An out parameter can't be captured by a lambda, so a local copy is used in the
				// pump condition.
				var server = data;
				net.PumpUntil(() => server.User != null);
				string refused = null;
				// A refusal only shows up as this logged message. Catching it lets the pump stop
				// instead of waiting for a popup that never opens. Other log lines leave the
				// captured value as it was.
				UnityEngine.Application.LogCallback onLog = (text, trace, type) => refused = text.StartsWith("Story.UseInstantTicketAsync is Failed") ? text : refused;
				UnityEngine.Application.logMessageReceived += onLog;
				new InstantCompleteModule.UseInstantTicket { StageID = 200001, Count = 2 }.Dispatch();
				net.PumpUntil(() => popups.Opened != null || refused != null);
				// The handler is unhooked so later tests' log lines don't reach this closure.
				UnityEngine.Application.logMessageReceived -= onLog;
				// This is null when the server refused.
				return popups.Opened;
			}
		}

		[Fact]
		public void TicketsClearAStageWithoutPlayingAndGiveItsRewardEachTime()
		{
			var opened = UseTickets(new List<bool> { true, true, true }, out ServerDataModule data);
			Assert.Equal(1, data.User.Money.ReadByKey(MoneyType.InstantCompleteTicket).free);
			Assert.Equal(80, data.User.Money.ReadByKey(MoneyType.Gold).free);
			// There is one reward list per ticket, so flattening the lists gives the two 40s.
			Assert.Equal(new[] { 40, 40 }, opened.RewardList.SelectMany(r => r).Select(r => r.Count));
		}

		// a stage won without all three objectives is refused: no ticket is taken and no result shows
		[Fact]
		public void AStageNotClearedWithAllObjectivesIsRefused()
		{
			Assert.Null(UseTickets(new List<bool> { true, false, true }, out ServerDataModule data));
			Assert.Equal(3, data.User.Money.ReadByKey(MoneyType.InstantCompleteTicket).free);
			// No Gold was ever granted, so the user has no Gold entry at all.
			Assert.Null(data.User.Money.ReadByKey(MoneyType.Gold));
		}

		// The trial screens (OperationDataManager.InitStage/ResetStage, BlitzTrialDataManager's) reset the trial by
		// StoryModule.ResetOperation / ResetBlitzTrial, then read its row (GetOperationInfo / GetBlitzTrialInfo): new
		// opponents, today's reset date, and the trial's progress starts over. A second reset the same day is refused.
		private static List<bool> ResetTwice(bool blitz, out ServerDataModule data)
		{
			var user = new UserState(7, "tester", 3);
			// The progress is set so that a reset visibly clears maxFinished.
			user.SetStoryProgress("operation", "300002");
			// The test later finds "rival" in the trial's opponent decks once the resets have run.
			user.SetTrialOpponents(blitz ? UserState.BlitzTrialTypeId : UserState.TrialTypeId, "[{\"userName\":\"rival\",\"level\":4,\"deck\":\"{}\"}]");
			data = new ServerDataModule();
			var results = new List<bool>();
			using (var net = new Connected(user, data, new PlayerPrefsModule(), new StoryModule()))
			{
				var server = data;
				net.PumpUntil(() => server.User != null);
				var story = StoryModule.GetInstance();
				// There are two resets on the same day, and the second one is expected to be
				// refused. The results are the two resets' outcomes followed by whether "rival" is
				// listed.
				for (int i = 0; i < 2; i++)
				{
					// The value is null while the answer is pending, true on the success callback
					// and false on the failure callback.
					bool? done = null;
					if (blitz)
					{
						story.ResetBlitzTrial(() => done = true, () => done = false);
					}
					else
					{
						story.ResetOperation(() => done = true, () => done = false);
					}
					net.PumpUntil(() => done != null);
					results.Add(done.Value);
				}
				string opponents = blitz ? story.GetBlitzTrialInfo().opponentDecks : story.GetOperationInfo().opponentDecks;
				results.Add(opponents.Contains("rival"));
			}
			return results;
		}

		[Fact]
		public void ATrialResetDealsNewOpponentsAndRestartsItsProgressOnceADay()
		{
			Assert.Equal(new[] { true, false, true }, ResetTwice(false, out ServerDataModule data));
			Assert.Null(data.User.Stage.ReadByKey(EnumImpl<StageType>.FromRawValue("operation")).maxFinished);
		}

		[Fact]
		public void ABlitzTrialResetDealsNewOpponents()
		{
			Assert.Equal(new[] { true, false, true }, ResetTwice(true, out _));
		}

		// The infinity tower's screen (InfinityModeSceneModule.RestartUsingTicket, and after buying a ticket) restarts the
		// tower by StoryModule.ResetInfinityMode: a ticket is taken, the tower's row is a fresh one and its progress goes;
		// without a ticket the server refuses.
		private static bool ResetInfinity(int tickets, out ServerDataModule data)
		{
			var user = new UserState(7, "tester", 3);
			// Progress 600002 stays after a refused reset and is cleared after a successful one.
			user.SetStoryProgress("infinity", "600002");
			user.AddMoney("InfinityEntranceTicket", tickets);
			data = new ServerDataModule();
			bool? done = null;
			using (var net = new Connected(user, data, new PlayerPrefsModule(), new StoryModule()))
			{
				var server = data;
				net.PumpUntil(() => server.User != null);
				StoryModule.GetInstance().ResetInfinityMode(() => done = true, () => done = false);
				net.PumpUntil(() => done != null);
			}
			return done.Value;
		}

		[Fact]
		public void AnInfinityResetTakesATicketAndStartsTheTowerOver()
		{
			Assert.True(ResetInfinity(1, out ServerDataModule data));
			Assert.Equal(0, data.User.Money.ReadByKey(MoneyType.InfinityEntranceTicket).free);
			// After a reset the tower's row exists but is not playing. A refused reset leaves no
			// row.
			Assert.False(data.User.Infinity.TryRead().isPlaying);
			Assert.Null(data.User.Stage.ReadByKey(EnumImpl<StageType>.FromRawValue("infinity")).maxFinished);
		}

		[Fact]
		public void AnInfinityResetWithoutATicketIsRefused()
		{
			Assert.False(ResetInfinity(0, out ServerDataModule data));
			Assert.Null(data.User.Infinity.TryRead());
			Assert.Equal("600002", data.User.Stage.ReadByKey(EnumImpl<StageType>.FromRawValue("infinity")).maxFinished.ToString());
		}
	}
}
