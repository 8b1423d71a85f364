using System;
using ClientMV;
using ClientMV.DailyMission;
using ClientMV.Data;
using ClientMV.ReddotIndicator;
using ClientMV.UI;
using ClientMV.UI.Modal;
using GameServer;
using IxmeZa;
using Melvezo;
using SELRINOR.Network;
using Tests.Network;
using UnityEngine;
using ZenviRen;
using ZenviRen.ReddotIndicator;
using Xunit;
using Assert = Xunit.Assert;

namespace Tests.Screens
{
	// Faults the economy screens' sweep mended (shop, random boxes, deck editor, decompose, card level-up, collection).
	[Collection("Engine")]
	public class EconomySweepTest
	{
		public EconomySweepTest()
		{
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
		}

		// the modules the MainUI scene brings (MoneyModule answers the screens' money queries) with those the start
		// registered, then the login finished (LoginSuccessMessage); the exception logged on the way, if any
		private static Connected Login(UserState user, out string thrown)
		{
			var data = new ServerDataModule();
			var net = new Connected(user, data, new PlayerPrefsModule(), new MoneyModule(), new LoginModule(), new ShopModule(),
				new DailyMissionMainModule(), new MailModule(), new CardModule(), new CollectionModule(), new EventNewsModule(),
				new ReddotIndicatorModule(), new ReddotController(), new CardRenewalModule(), new MailBoxUIController(), new UserLevelDataModule(),
				new DeckModule(), new MVSceneLoadModule(), new MVStateModule());
			net.PumpUntil(() => data.User != null);
			string error = null;
			// Only the last exception logged is kept, and only while the login message is
			// dispatched. The caller asserts on it.
			Application.LogCallback onLog = (text, trace, type) => error = type == LogType.Exception ? text : error;
			Application.logMessageReceived += onLog;
			new LoginModule.LoginSuccessMessage().Dispatch();
			Application.logMessageReceived -= onLog;
			thrown = error;
			return net;
		}

		// Data/CardRarityData (each rarity's particle and how many make up a missing copy) did not ship: the card indicators
		// filled at login (CardLevelUpModule.IsUpgradable), the binder's buttons, the upgradeable sort, the level-up and
		// decompose popups all read it. A card short of copies whose particles pay for them is upgradable.
		[Fact]
		public void ACardWhoseMissingCopiesTheParticlesPayForIsMarkedUpgradableAtLogin()
		{
			const string card = "IronManModel38TonyStark"; // Uncommon: level 1 -> 2 takes 2 copies and 20 gold
			var user = new UserState(7, "tester", 5);
			user.AddCard(card, 1);
			user.AddDeck("Deck 1", "PlayerMale01", new System.Collections.Generic.List<string> { card });
			// Exactly the 20 gold the level-up asks, so none is spare.
			user.SetMoney("Gold", 20, 0);
			// Particles for two copies at ten each (2 × 10 = 20), exactly enough for the copies
			// the level-up takes.
			user.SetMoney("UncommonParticle", 2 * 10, 0);
			using (Login(user, out string thrown))
			{
				Assert.Null(thrown);
				Assert.True(GameSystem.FindModule<ReddotIndicatorModule>().GetCardEnhanceIndicatorStatus(card, 20));
			}
		}

		// Data/CollectionData had the special mission's Hard and VeryHard star collections but not their card collections
		// (HardCard_1, VeryHardCard_1): the difficulty popup's and the chapter's reward marks (CollectionModule) threw on
		// them. Owning one of the chapter's cards reaches the first step of its Hard card collection.
		[Fact]
		public void TheSpecialMissionsHardChapterMarksItsCardRewardReady()
		{
			var user = new UserState(7, "tester", 5);
			user.AddCard("ThorThorOdinson", 1);
			var data = new ServerDataModule();
			// No login message is sent. CollectionModule reads the owned cards straight from the
			// user document.
			using (var net = new Connected(user, data, new CardModule(), new CollectionModule()))
			{
				net.PumpUntil(() => data.User != null);
				Assert.True(GameSystem.FindModule<CollectionModule>().HasNotReceivedSpecialMissionReward(StageDifficulty.Hard));
			}
		}
	}
}
