using System;
using System.Collections.Generic;
using ClientMV;
using ClientMV.Data;
using ClientMV.UI;
using ClientMV.UI.Modal;
using ClientMV.UI.StateSelector;
using EvtaRel;
using GameServer;
using IxmeZa;
using Melvezo;
using SELRINOR.Network;
using Tests.Network;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Assert = Xunit.Assert;

namespace Tests.Screens
{
	// The user profile and account: the title chosen in UserTitleSelectPopup (Account.SetTitle) and the profile
	// image the deck editor saves on leaving (LoginModule.SetProfileImage, Login.SetProfileImage) reach the account row;
	// a coupon (ToyModule, Account.ReceiveTenCouponItem) and the event news (EventNewsModule, Login.ReadEventNews).
	[Collection("Engine")]
	public class ProfileTest
	{
		// The profile's title button opens the popup with the user's titles: clicks the popup's item for the title given,
		// as a user owning Title_Rookie. Returns the account's title after the answer and the error logged, if any.
		private static TitleName ChooseTitle(string title, out string refused)
		{
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
			var user = new UserState(7, "tester", 3);
			user.AddTitle("Title_Rookie");
			var data = new ServerDataModule();
			using (var net = new Connected(user, data))
			{
				net.PumpUntil(() => data.User != null);
				// Scenes are not written: the item prefab and the popup's objects
				var item = new GameObject("UserTitleSelectItem", typeof(StateSelector_V3), typeof(Button));
				new GameObject("Text", typeof(Text)).transform.SetParent(item.transform);
				item.AddComponent<UserTitleSelectItem>();
				Resources.Folder[UIPrefabPath.UserTitleSelectItem] = item;
				var root = new GameObject("UserTitleSelectPopup", typeof(CanvasGroup));
				new GameObject("Background", typeof(EventTrigger), typeof(BackgroundTrigger)).transform.SetParent(root.transform);
				var content = new GameObject("Content");
				content.transform.SetParent(root.transform);
				// The popup is given just the one title, so child 0 of Content is its item.
				root.AddComponent<UserTitleSelectPopup>().Initialize(new List<TitleName> { TitleName.FromRawValue(title) }, data.TitleName);
				Resources.Folder.Remove(UIPrefabPath.UserTitleSelectItem);

				string error = null;
				// Only a log line containing "SetTitleAsync is Failed" replaces error; other log
				// lines keep it as it was.
				Application.LogCallback onLog = (text, trace, type) => error = text.Contains("SetTitleAsync is Failed") ? text : error;
				Application.logMessageReceived += onLog;
				content.transform.GetChild(0).GetComponent<Button>().onClick.Invoke();
				// The wait covers both outcomes, so a refusal ends the wait instead of running
				// into the pump's limit.
				net.PumpUntil(() => data.TitleName != null || error != null);
				Application.logMessageReceived -= onLog;
				refused = error;
				return data.TitleName;
			}
		}

		[Fact]
		public void ATitleChosenInThePopupBecomesTheAccountsTitle()
		{
			Assert.Equal("Title_Rookie", ChooseTitle("Title_Rookie", out string refused).RawValue);
			Assert.Null(refused);
		}

		[Fact]
		public void ATitleTheUserDoesNotOwnIsRefused()
		{
			// Title_Avenger is not owned, since the user owns only Title_Rookie.
			Assert.Null(ChooseTitle("Title_Avenger", out string refused));
			Assert.Contains("NOT_OWNED_TITLE", refused);
		}

		// Leaving the deck editor (DeckEditorSceneModule.OnUnregistering) saves the current deck's leader as the profile image.
		[Fact]
		public void TheCurrentDecksLeaderSavedAsProfileImageReachesTheAccount()
		{
			var user = new UserState(7, "tester", 3);
			user.AddDeck("Deck 1", "PlayerMale01", new List<string>());
			var data = new ServerDataModule();
			var decks = new DeckModule();
			var login = new LoginModule();
			using (var net = new Connected(user, data, new PlayerPrefsModule(), new CardModule(), decks, login))
			{
				net.PumpUntil(() => data.User != null);
				login.SetProfileImage(decks.CurrentDeckInfo.LeaderCard);
				net.PumpUntil(() => data.ProfileImage == "PlayerMale01");
			}
		}

		// The coupon popup's OK button (InputCouponPopup.InputCoupon) reaches ToyModule, which sends the code with the
		// sign-in's token (Account.ReceiveTenCouponItem); the coupon's gold comes back in the user document.
		[Fact]
		public void ACouponEnteredAfterSignInGivesItsGold()
		{
			var user = new UserState(7, "tester", 3);
			user.AddCoupon("TEN-COUPON-1", new List<string[]> { new[] { "money", "Gold", "500" } });
			var data = new ServerDataModule();
			var toy = new ToyModule();
			using (var net = new Connected(user, data, toy))
			{
				net.PumpUntil(() => data.User != null);
				new ToyModule.StartToy().Dispatch();
				// This is checked right after StartToy with no pump, because the coupon needs the
				// sign-in to be done already.
				Assert.True(toy.IsLogined);
				new InputCouponPopup.InputCoupon { Coupon = "TEN-COUPON-1" }.Dispatch();
				// The Gold row is absent until the coupon's reward comes back.
				net.PumpUntil(() => data.User.Money.ReadByKey(MoneyType.Gold) != null);
				Assert.Equal(500, data.User.Money.ReadByKey(MoneyType.Gold).free);
			}
		}

		private class EventListListener : Module
		{
			public EventModeUI.Initialize Got;

			[Handler]
			private void On(EventModeUI.Initialize msg)
			{
				Got = msg;
			}
		}

		// The event screen (EventModeSceneModule, as its scene registers it) asks EventNewsModule for the server's news
		// (Login.ReadEventNews) and lists those running today: an ended event is left out.
		[Fact]
		public void TheEventScreenListsTheRunningEventsOfTheServersNews()
		{
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
			long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			var user = new UserState(7, "tester", 3);
			// With 86400 s in a day, the old event ran from 10 days ago until yesterday. The
			// opening one runs from yesterday until tomorrow.
			user.AddEventNews("EventGroup_Old", now - 10 * 86400, now - 86400, (int)DayOfWeeks.All);
			user.AddEventNews("EventGroup_Opening", now - 86400, now + 86400, (int)DayOfWeeks.All);
			var data = new ServerDataModule();
			var listener = new EventListListener();
			using (var net = new Connected(user, data, new EventNewsModule(), listener))
			{
				net.PumpUntil(() => data.User != null);
				// The screen is registered only after the login, once the news can be read.
				GameSystem.RegisterModule(new EventModeSceneModule(false));
				net.PumpUntil(() => listener.Got != null);
				var shown = Assert.Single(listener.Got.EventModeScrollDataList);
				Assert.Equal("EventGroup_Opening", ((EventNewsScrollData)shown).EventNewsItem.LinkTarget);
			}
		}
	}
}
