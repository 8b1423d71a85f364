using System;
using System.Collections.Generic;
using System.Linq;
using ClientMV;
using ClientMV.DailyMission;
using ClientMV.Data;
using ClientMV.ReddotIndicator;
using ClientMV.UI;
using GameServer;
using IxmeZa;
using Melvezo;
using SELRINOR.Network;
using Tests.Network;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using ZenviRen;
using ZenviRen.ReddotIndicator;
using Assert = Xunit.Assert;

namespace Tests.Screens
{
	// Account screens sweep: faults found in the profile, reddot, notice, options, coupon and test menu jobs.
	[Collection("Engine")]
	public class AccountSweepTest
	{
		/// <summary>
		/// xUnit runs this before every test, so each one reads the game data already loaded.
		/// </summary>
		public AccountSweepTest()
		{
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
		}

		// The profile panel at the top level shows the extra exp gathered against CommonConstants' "ExtraExp" (the reward's
		// amount), which Data/CommonConstants lacked: the panel's Awake and every update stopped there.
		[Fact]
		public void TheProfileAtTheTopLevelShowsTheExtraExpGathered()
		{
			// At the top level, the profile shows extra exp instead of level exp.
			var user = new UserState(7, "tester", LevelTableData.GetLevelTableData().MaxUserLevel);
			// Half of ExtraExp is gathered, which the panel shows as 50%.
			user.SetExtraExp(DB.CommonConstants["ExtraExp"] / 2, DB.CommonConstants["ExtraExp"], new List<string[]>());
			var data = new ServerDataModule();
			using (var net = new Connected(user, data, new UserLevelDataModule()))
			{
				net.PumpUntil(() => data.User != null);
				// Built before the login message, which makes the panel update.
				GameObject profile = SceneObjects.Build("UserProfile", typeof(UserProfile));
				new LoginModule.LoginSuccessMessage().Dispatch();
				Assert.Equal("50%", profile.transform.Find("ActivityPointText").GetComponent<Text>().text);
			}
		}
	
		/// <summary>
		/// Keeps the last value sent for the deck editor's bottom menu mark.
		/// </summary>
		private class BottomMenu : Melvezo.Module
		{
			public bool? DeckEditorMarked;

			[Handler]
			private void On(ReddotMessage.SetBottomMenuIndictorCall call)
			{
				// Marks for other buttons are ignored.
				if (call.IndicatorType == IndicatorData.DeckEditor)
					DeckEditorMarked = call.Value;
			}
		}

		// The test menu's leader button (TestingModule.AddLeader, Testing.AddLeader, which the stand-in did not answer): the
		// new leader is marked on the bottom menu's deck editor button until the deck editor shows it.
		[Fact]
		public void ALeaderAddedFromTheTestMenuIsMarkedUntilTheDeckEditorShowsIt()
		{
			var data = new ServerDataModule();
			var bottom = new BottomMenu();
			// The reddot modules are registered before connecting, with bottom among them to
			// record the mark.
			using (var net = new Connected(new UserState(7, "tester", 5), data, new PlayerPrefsModule(), new ShopModule(),
				new DailyMissionMainModule(), new MailModule(), new CardModule(), new CollectionModule(), new EventNewsModule(),
				new ReddotIndicatorModule(), new ReddotController(), new CardRenewalModule(), bottom))
			{
				net.PumpUntil(() => data.User != null);
				new LoginModule.LoginSuccessMessage().Dispatch();
				// Registered by name after the user is loaded.
				GameSystem.DynamicRegisterModule("TestingModule");
				GameSystem.FindModule<TestingModule>().AddLeader("PlayerMale01");
				// The mark comes only after the server answers, so the test pumps until it
				// arrives.
				net.PumpUntil(() => bottom.DeckEditorMarked == true);

				new ReddotMessage.RemoveLeaderIndicatorMessage().Dispatch();
				// Checked with no pump, so the mark must be cleared during Dispatch itself.
				Assert.False(bottom.DeckEditorMarked);
			}
		}
	
		// The test menu's "Set My Card Level" (TestingModule.SetCardLevel, TestingCard.SetLevel, which the stand-in did not
		// answer): the card's new level comes into the collection.
		[Fact]
		public void ACardLevelSetFromTheTestMenuComesIntoTheCollection()
		{
			var user = new UserState(7, "tester", 5);
			// The card starts at level 1, so a level of 3 can only come from the request.
			user.AddCard("SpiderManPeterParker", 1);
			var data = new ServerDataModule();
			var cards = new CardModule();
			using (var net = new Connected(user, data, cards))
			{
				net.PumpUntil(() => data.User != null);
				GameSystem.DynamicRegisterModule("TestingModule");
				GameSystem.FindModule<TestingModule>().SetCardLevel("SpiderManPeterParker", 3);
				// This wait is the assert: PumpUntil fails on timeout if the level never reaches
				// 3.
				net.PumpUntil(() => cards.GetCard("SpiderManPeterParker").level == 3);
			}
		}
	
		// The test menu's "Get All Title" (TestingModule.AddAllTitle, Testing.AddAllTitle, which the stand-in did not answer):
		// the user owns every title of Data/TitleData, which the profile's title button lists.
		[Fact]
		public void GetAllTitleFromTheTestMenuGivesEveryTitle()
		{
			var user = new UserState(7, "tester", 5);
			user.GameTitles.AddRange(DB.TitleDataRepository.Data.Keys.Select(title => title.RawValue));
			var data = new ServerDataModule();
			using (var net = new Connected(user, data))
			{
				net.PumpUntil(() => data.User != null);
				GameSystem.DynamicRegisterModule("TestingModule");
				GameSystem.FindModule<TestingModule>().AddAllTitle();
				// Ends once the client's Title table holds as many rows as TitleData has titles. A
				// timeout fails the test.
				net.PumpUntil(() => data.User.Title.ReadAll().Count == DB.TitleDataRepository.Data.Count);
			}
		}
	}
}
