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
	// The event mode's screen (EventModeSceneModule's StartStage handler) starts a stage by
	// DuelFactory.CreateDuel(EventModeStageData, isUsingEntranceTicket): EventModeModule.Start asks the server's
	// EventStage.Start; on its answer the stage's duel is made from the stage data and MVStateModule.SwitchToDuel dispatched.
	// Past the day's clear limit (MaxClearCount) a start without an entrance ticket is refused.
	[Collection("Engine")]
	public class EventModeStartTest
	{
		private class SwitchListener : Module
		{
			/// <summary>
			/// The last duel switch seen. It stays null if the start was refused.
			/// </summary>
			public MVStateModule.SwitchToDuel Got;

			[Handler]
			private void On(MVStateModule.SwitchToDuel msg)
			{
				Got = msg;
			}
		}

		// tickets: a start with an entrance ticket (EntranceTicket1), the user holding that many
		private static MVStateModule.SwitchToDuel Start(bool clearedUpToTheLimit, out EventModeStageData stage, int? tickets = null)
		{
			// The card data loads on every call, since each test starts a stage from scratch.
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
			// Stage 400001's data provides the clear limit, and later the opponent deck the duel
			// must carry.
			stage = DB.EventModeDataRepository.GetStageData(400001);
			var user = new UserState(7, "tester", 3);
			// At the limit, clears equal MaxClearCount. Otherwise none have been made.
			user.AddEventStage("400001", stage.MaxClearCount, clearedUpToTheLimit ? stage.MaxClearCount : 0, "EntranceTicket1");
			// Without a ticket count, the user holds none.
			user.SetMoney("EntranceTicket1", tickets ?? 0, 0);
			var data = new ServerDataModule();
			var listener = new SwitchListener();
			using (var net = new Connected(user, data, new PlayerPrefsModule(), new CardModule(), new DeckModule(), new UserLevelDataModule(), new EventModeModule(), listener))
			{
				net.PumpUntil(() => data.User != null);
				string refused = null;
				UnityEngine.Application.LogCallback onLog = (text, trace, type) => refused = text.StartsWith("EventMode.StartAsync is Failed") ? text : refused;
				UnityEngine.Application.logMessageReceived += onLog;
				// A ticket is used whenever a count is passed, even 0.
				DuelFactory.CreateDuel(stage, tickets != null);
				// The wait ends on the switch to the duel or on the logged refusal.
				net.PumpUntil(() => listener.Got != null || refused != null);
				UnityEngine.Application.logMessageReceived -= onLog;
				// One ticket is taken only by a started run with tickets. For example, 2 leaves 1,
				// while 0 or none stays at 0.
				Assert.Equal(Math.Max(0, (tickets ?? 0) - 1), data.User.Money.ReadByKey(MoneyType.FromRawValue("EntranceTicket1")).free);
				return listener.Got;
			}
		}

		[Fact]
		public void AnEventStageStartsItsDuelWhenTheServerAnswers()
		{
			var msg = Start(false, out EventModeStageData stage);
			Assert.NotNull(msg);
			Assert.Equal(400001, msg.DuelParameter.stageID);
			// The opponent's deck sits on the side opposite MyPlayerNo, whichever player that is.
			Assert.Equal(stage.OpponentDeck.Cards.Select(c => c.CardName),
				msg.DuelParameter.GetDeckInfo(msg.DuelParameter.MyPlayerNo.GetOppositePlayerNo()).Cards.Select(c => c.CardName));
		}

		[Fact]
		public void PastTheDaysClearLimitAStartWithoutTicketIsRefused()
		{
			Assert.Null(Start(true, out _));
		}

		// the ticket popup's start (StageTicketPurchasePopup's PuhrchaseTicket): past the limit, one ticket is taken; without one, refused
		[Fact]
		public void AStartWithAnEntranceTicketTakesOneOrIsRefused()
		{
			// With 2 tickets past the limit, the start goes ahead and leaves 1. With 0, it is
			// refused and nothing is taken.
			Assert.NotNull(Start(true, out _, 2));
			Assert.Null(Start(true, out _, 0));
		}
	}
}
