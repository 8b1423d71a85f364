using System;
using System.Collections.Generic;
using ClientMV;
using ClientMV.Data;
using ClientMV.Protocol;
using ClientMV.UI;
using ClientMV.UI.Modal;
using DrasaBex;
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
	// The event screen (EventModeSceneModule, registered by name by the EventModeScene's ModuleSetup) shows an event's
	// quests (Data/EventQuestData, group = the news' LinkTarget); a quest's reward button (EventQuestScrollItem.ReceiveReward) asks the server's Quest.CompleteQuest: the quest is
	// marked rewarded, its EVENT_QUEST_REWARD receipt is popped and shown and the quest list updated. A quest whose
	// objective is not reached is refused. The event's own reward button (the request EventQuestUI.ReceiveReward) asks
	// Quest.CompleteQuestEvent, given once every quest of the group is rewarded.
	[Collection("Engine")]
	public class EventQuestTest
	{
		/// <summary>
		/// Keeps the last reward popup and quest list update the client dispatched; each stays null
		/// if none came.
		/// </summary>
		private class Listener : Module
		{
			public ModalModule.OpenMailRewardCall Opened;
			public EventQuestUI.Update Updated;

			[Handler]
			private void OnOpen(ModalModule.OpenMailRewardCall call)
			{
				Opened = call;
			}

			[Handler]
			private void OnUpdate(EventQuestUI.Update update)
			{
				Updated = update;
			}
		}

		/// <summary>
		/// Runs one event session: a quest that needs 3 and has the given progress, with a 300 Gold
		/// reward, and a group reward of 10 Gem unless eventReward is given. A progress below 3 is
		/// refused by the server. thenTheEvent also asks for the group's reward. data is the
		/// client's copy of the account afterwards.
		/// </summary>
		private static Listener Complete(int progress, bool thenTheEvent, out ServerDataModule data, string[] eventReward = null)
		{
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
			var user = new UserState(7, "tester", 5);
			user.AddEventQuest("EventGroup_Opening", "EventQuest_Win3", progress, 3, new List<string[]> { new[] { "money", "Gold", "300" } });
			user.AddEventQuestGroup("EventGroup_Opening", new List<string[]> { eventReward ?? new[] { "money", "Gem", "10" } });
			data = new ServerDataModule();
			var listener = new Listener();
			using (var net = new Connected(user, data, new MVStateModule(), new MailModule(), new EventNewsModule(), listener))
			{
				// A lambda can't capture an out parameter, so a local copy is read in it.
				var server = data;
				net.PumpUntil(() => server.User != null);
				GameSystem.DynamicRegisterModule("EventModeSceneModule");
				string refused = null;
				// A refused quest shows up only as this log line. The pump below stops on the
				// update or on this refusal, so a refused quest doesn't hang until the timeout.
				UnityEngine.Application.LogCallback onLog = (text, trace, type) => refused = text.StartsWith("CompleteQuestAsync is Failed") ? text : refused;
				UnityEngine.Application.logMessageReceived += onLog;
				var news = new EventNewsItem("Opening", "", "EventGroup_Opening", Timestamp.FromRawValue(0), null, "", 0, DayOfWeeks.All);
				new EventQuestScrollItem.ReceiveReward { EventNewsItem = news, QuestName = "EventQuest_Win3" }.Dispatch();
				net.PumpUntil(() => listener.Updated != null || refused != null);
				if (thenTheEvent)
				{
					var request = new EventQuestUI.ReceiveReward { EventNewsData = news };
					request.Request(listener);
					net.PumpUntil(() => request.Success);
				}
				// The handler is unhooked before returning, so later tests' logs don't reach this
				// closure.
				UnityEngine.Application.logMessageReceived -= onLog;
				return listener;
			}
		}

		[Fact]
		public void AFinishedQuestGivesItsRewardAndIsMarkedReceived()
		{
			Listener shown = Complete(3, false, out ServerDataModule data);
			Assert.Equal(300, data.User.Money.ReadByKey(MoneyType.Gold).free);
			Assert.Equal(300, Assert.Single(shown.Opened.RewardDataList).Count);
			Assert.True(Assert.Single(shown.Updated.ScrollDataList).IsReceive);
		}

		[Fact]
		public void AnUnfinishedQuestIsRefused()
		{
			Listener shown = Complete(2, false, out ServerDataModule data);
			// On a refusal there is no update and no quest row.
			Assert.Null(shown.Updated);
			Assert.Null(data.User.Quest.ReadByKey(new QuestKey(QuestType.Quest, "EventQuest_Win3")));
		}

		[Fact]
		public void TheEventsRewardComesOnceItsQuestIsRewarded()
		{
			Listener shown = Complete(3, true, out ServerDataModule data);
			Assert.Equal(10, data.User.Money.ReadByKey(MoneyType.Gem).free);
			// With the event asked too, the last popup is the group's 10 Gem, not the quest's 300
			// Gold.
			Assert.Equal(10, Assert.Single(shown.Opened.RewardDataList).Count);
			Assert.True(data.User.Quest.ReadByKey(new QuestKey(QuestType.QuestGroup, "EventGroup_Opening")).rewarded);
		}

		// a ["card", name, n] reward comes as the card, as a mail's parcel gives it
		[Fact]
		public void AnEventsCardRewardGivesTheCard()
		{
			Complete(3, true, out ServerDataModule data, new[] { "card", "SpiderManPeterParker", "2" });
			Assert.Equal(1, data.User.Card.ReadByKey(CardName.FromRawValue("SpiderManPeterParker")).extra);
			Assert.Null(data.User.Money.ReadByKey(MoneyType.FromRawValue("SpiderManPeterParker")));
		}
	}
}
