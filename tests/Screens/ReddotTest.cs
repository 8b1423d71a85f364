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
using Xunit;
using ZenviRen;
using ZenviRen.ReddotIndicator;

namespace Tests.Screens
{
	// The MainUI scene registers the reddot modules with the modules they read (ReddotIndicatorModule.InitModule finds
	// them); ReddotController starts the indicators once logged in (LoginSuccessMessage) and keeps them from the user
	// document's table updates: a mail in the box turns the mail indicator on, receiving it turns it off.
	[Collection("Engine")]
	public class ReddotTest
	{
		public ReddotTest()
		{
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
		}

		// the modules the MainUI scene brings with the reddot modules, registered, then the login finished
		private static Connected Login(UserState user, ReddotIndicatorModule reddot)
		{
			var data = new ServerDataModule();
			var net = new Connected(user, data, new PlayerPrefsModule(), new ShopModule(), new DailyMissionMainModule(), new MailModule(),
				new CardModule(), new CollectionModule(), new EventNewsModule(), reddot, new ReddotController(), new CardRenewalModule(), new MailBoxUIController());
			net.PumpUntil(() => data.User != null);
			// Sent only after the user document is in, as the login would.
			new LoginModule.LoginSuccessMessage().Dispatch();
			return net;
		}

		private static void ReceiveTheMail()
		{
			var box = new MailBoxUIMessage.GetMailDataList();
			// Query must be answered, and the box must hold exactly one mail.
			Assert.True(box.Query());
			new MailBoxUIMessage.RequestMailReward { MailUIData = Assert.Single(box.MailDataList) }.Dispatch();
		}

		[Fact]
		public void AMailInTheBoxIsMarkedUntilItIsReceived()
		{
			var user = new UserState(7, "tester", 3);
			user.AddMail("Gift", "For you", new List<string[]> { new[] { "money", "Gold", "300" } });
			var reddot = new ReddotIndicatorModule();
			using (var net = Login(user, reddot))
			{
				Assert.True(reddot.GetContentStatus(IndicatorData.Mail));

				ReceiveTheMail();
				// The indicator clears once the server's table update for the received mail comes
				// back, so the test pumps for it.
				net.PumpUntil(() => !reddot.GetContentStatus(IndicatorData.Mail));
			}
		}

		// a daily mission reached is marked (DailyMissionMainModule reads the missions at login too); claiming its reward clears it
		[Fact]
		public void AReachedDailyMissionIsMarkedUntilItsRewardIsClaimed()
		{
			var user = new UserState(7, "tester", 5);
			user.AddDailyMission("Mission_A", 3, 3, new List<string[]> { new[] { "money", "Gold", "50" } });
			var reddot = new ReddotIndicatorModule();
			using (var net = Login(user, reddot))
			{
				Assert.True(reddot.GetContentStatus(IndicatorData.DailyMission));
				var missions = GameSystem.FindModule<DailyMissionMainModule>();
				// Claims every completed mission at once.
				missions.ShowRewardsAll(missions.GetCompletedMissions().Select(m => m.Data.Name).ToList());
				net.PumpUntil(() => !reddot.GetContentStatus(IndicatorData.DailyMission));
			}
		}

		// a card got after login is new (card indicator) until the deck editor shows it (RemoveCardIndicatorMessage)
		[Fact]
		public void ANewCardIsMarkedUntilTheDeckEditorShowsIt()
		{
			var user = new UserState(7, "tester", 3);
			user.AddMail("Gift", "A card", new List<string[]> { new[] { "card", "SpiderManPeterParker", "1" } });
			var reddot = new ReddotIndicatorModule();
			using (var net = Login(user, reddot))
			{
				ReceiveTheMail();
				// The card indicator turns on only once the mail's card arrives.
				net.PumpUntil(() => reddot.GetCardIndicatorStatus("SpiderManPeterParker"));

				// what the deck editor's card popup does for a card shown as new
				GameSystem.FindModule<CardModule>().RemoveNewCards.Add("SpiderManPeterParker");
				new ReddotMessage.RemoveCardIndicatorMessage().Dispatch();
				// No pump: the indicator is cleared on dispatch.
				Assert.False(reddot.GetCardIndicatorStatus("SpiderManPeterParker"));
			}
		}

		// a card that reaches a card book collection's step turns the card book indicator on; the collections popup's
		// module (CardCollectionsModule, which reads the indicators when registered) receives the step's reward and turns it off
		[Fact]
		public void ACardBookCollectionIsMarkedUntilItsRewardIsReceived()
		{
			var user = new UserState(7, "tester", 3);
			user.AddMail("Gift", "A card", new List<string[]> { new[] { "card", "SpiderManPeterParker", "1" } });
			user.AddCollection("Avengers", new List<string> { "SpiderManPeterParker", "BlackPantherTChalla" }, 0, 1, 2,
				new List<string[]> { new[] { "money", "Gold", "100" } }, new List<string[]> { new[] { "money", "Gold", "500" } });
			var reddot = new ReddotIndicatorModule();
			using (var net = Login(user, reddot))
			{
				ReceiveTheMail();
				net.PumpUntil(() => reddot.GetContentStatus(IndicatorData.NewCardBook));

				// Registered only after the mark is on, because the module reads the indicators
				// when it is registered.
				Assert.True(GameSystem.DynamicRegisterModule("CardCollectionsModule"));
				new ClientMV.UI.DeckEditor.CollectionRewardItem.RequestReward { Name = "Avengers" }.Dispatch();
				net.PumpUntil(() => !reddot.GetContentStatus(IndicatorData.NewCardBook));
				// 100 Gold is the first of the two reward lists, not the 500.
				Assert.Equal(100, GameSystem.FindModule<ServerDataModule>().User.Money.ReadByKey(EvtaRel.MoneyType.Gold).free);
			}
		}
	}
}
