using System;
using System.Collections.Generic;
using System.Linq;
using ClientMV;
using ClientMV.Data;
using ClientMV.ReddotIndicator;
using ClientMV.UI;
using ClientMV.UI.Modal;
using GameServer;
using IxmeZa;
using Melvezo;
using SELRINOR.Network;
using Tests.Network;
using UnityEngine.StandIn;
using Xunit;
using ZenviRen;
using ZenviRen.ReddotIndicator;
using Assert = Xunit.Assert;
using DuelType = EvtaRel.Duel.DuelType;

namespace Tests.Screens
{
	// Ways in that the files already take: the home menu's Challenge and QuickPVP buttons ("GoChallenge", "GoRandomPvp",
	// sent by HomeMenuMap.Init) are taken by MainMenuModule as the battle screen takes its arena and random PvP buttons;
	// an attendance claim sets the attendance indicator again.
	[Collection("Engine")]
	public class WaysInTest
	{
		private class Listener : Module
		{
			/// <summary>
			/// Answers the deck select popup at once with its select callback, in place of the
			/// player's choice, so matching can begin.
			/// </summary>
			[Handler] private void On(ModalModule.OpenDeckSelectPopup msg) { msg.OnClickSelect(); }
		}

		// presses a home menu button (its click message) once logged in; returns the state module after the press
		private static MVStateModule Press(UserState user, string button, params IModule[] modules)
		{
			// Each press starts its own engine loop and quits it, so nothing carries into the next
			// test. The returned state module is read after the quit.
			EngineLoop.Start("WaysInTest", "MainUI");
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
			var data = new ServerDataModule();
			var states = new MVStateModule();
			using (var net = new Connected(user, new IModule[] { data, new MVSceneLoadModule(), states, new MainMenuModule() }.Concat(modules).ToArray()))
			{
				net.PumpUntil(() => data.User != null);
				// Dispatched only after login, so MainMenuModule sees the user's data.
				new MVUIInputModule.MVUIClick().Dispatch(button);
			}
			EngineLoop.Quit();
			return states;
		}

		// the challenge's season runs while its latest record is not ranked (ChallengeModule.IsAvailableArena)
		[Fact]
		public void TheChallengeButtonOpensTheChallengeWhileItsSeasonRuns()
		{
			var user = new UserState(7, "tester", 10);
			user.AddChallengeRecord("challenge:3", "Bronze", 20);
			Assert.Equal(MVStateModule.State.ArenaPreparation, Press(user, "GoChallenge", new ChallengeModule()).CurrentState);
		}

		[Fact]
		public void TheQuickBattleButtonLooksForARandomOpponentWithTheChosenDeck()
		{
			var user = new UserState(7, "tester", 3);
			user.AddCard("SpiderManPeterParker", 1);
			user.AddDeck("Deck 1", "PlayerMale01", Enumerable.Repeat("SpiderManPeterParker", 12).ToList());
			MVStateModule states = Press(user, "GoRandomPvp", new PlayerPrefsModule(), new CardModule(), new DeckModule(), new Listener());
			Assert.Equal(MVStateModule.State.Matching, states.CurrentState);
			Assert.Equal(DuelType.RandomPVP, states.MatchingDuelType);
		}

		[Fact]
		public void ClaimingTheAttendanceRewardClearsItsIndicator()
		{
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
			var user = new UserState(7, "tester", 5);
			// Set one day back, so a claim is due today and the indicator is on at login.
			user.AddAttendanceReward("Monthly", "Monthly_A", UserState.AttendanceToday() - 1, 3, new List<string[]> { new[] { "money", "Gold", "100" } });
			var data = new ServerDataModule();
			var reddot = new ReddotIndicatorModule();
			using (var net = new Connected(user, data, new PlayerPrefsModule(), new ShopModule(), new ClientMV.DailyMission.DailyMissionMainModule(), new MailModule(),
				new CardModule(), new CollectionModule(), new EventNewsModule(), reddot, new ReddotController(), new CardRenewalModule(), new MailBoxUIController()))
			{
				net.PumpUntil(() => data.User != null);
				GameSystem.RegisterModule(new AttendanceCheckModule());
				new LoginModule.LoginSuccessMessage().Dispatch();
				Assert.True(reddot.GetContentStatus(IndicatorData.AttendanceCheck));

				new AttendanceCheckMessage.RequestReward { IsWeekly = false, RewardNameKey = "Monthly_A", currentIndex = 4 }.Dispatch();
				net.PumpUntil(() => !reddot.GetContentStatus(IndicatorData.AttendanceCheck));
			}
		}
	}
}
