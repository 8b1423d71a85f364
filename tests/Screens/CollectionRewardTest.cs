/*
 * Claims a chapter's collection reward through the gauge's RequestReward message against a
 * connected test server. Claim loads the tables and registers the story history and collection
 * modules by name. It then sends the request a given number of times, each time pumping until the
 * reward popup opens or a failure log line comes. It returns that log text, or null if none came,
 * and Listener keeps what the reward screens were last given.
 */
using System;
using System.Collections.Generic;
using ClientMV;
using ClientMV.Data;
using ClientMV.Protocol;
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
	// The special mission scene's ModuleSetup registers SpecialMissionCollection by name; a chapter's reward gauges
	// (SpecialMissionCollectionGauge.RequestReward) ask the server's Collection.ReceiveCardReward (the chapter's cards,
	// Data/CollectionData "NormalCard_1") or ReceiveStarReward (its stars, "NormalStar_1"): the COLLECTION_REWARD receipt
	// is popped and shown and the gauge shown again with the collection's row. A step already received is refused.
	[Collection("Engine")]
	public class CollectionRewardTest
	{
		private class Listener : Module
		{
			/// <summary>
			/// The last reward popup call. Claim clears it before each claim, so after a refused
			/// claim it stays null.
			/// </summary>
			public ModalModule.OpenMailRewardCall Opened;
			public CardRewardUI.Initailize Cards;
			public SubMissionRewardUI.Initialize Stars;

			[Handler]
			private void OnOpen(ModalModule.OpenMailRewardCall call)
			{
				Opened = call;
			}

			[Handler]
			private void OnCards(CardRewardUI.Initailize msg)
			{
				Cards = msg;
			}

			[Handler]
			private void OnStars(SubMissionRewardUI.Initialize msg)
			{
				Stars = msg;
			}
		}

		private static string Claim(UserState user, CollectionType type, string key, int claims, out Listener shown, out ServerDataModule data)
		{
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
			data = new ServerDataModule();
			// The pump lambdas use the locals listener and server because C# lambdas cannot
			// capture out parameters.
			var listener = shown = new Listener();
			using (var net = new Connected(user, data, new MailModule(), new CardModule(), listener))
			{
				var server = data;
				net.PumpUntil(() => server.User != null);
				GameSystem.DynamicRegisterModule("StoryHistoryModule");
				GameSystem.DynamicRegisterModule("SpecialMissionCollection");
				string refused = null;
				// Keeps the text of the latest log line that starts with the refusal prefix, and
				// leaves refused as it was for any other line.
				UnityEngine.Application.LogCallback onLog = (text, trace, logType) => refused = text.StartsWith("ReceiveRewardAsync is Failed") ? text : refused;
				UnityEngine.Application.logMessageReceived += onLog;
				for (int i = 0; i < claims; i++)
				{
					// Cleared so that this round's wait ends on this claim's popup, not on the
					// previous claim's.
					listener.Opened = null;
					new SpecialMissionCollectionGauge.RequestReward { CollectionType = type, Key = key, ChapterIndex = 1 }.Dispatch();
					net.PumpUntil(() => listener.Opened != null || refused != null);
				}
				// Unhooked before returning so that later log lines no longer reach this test's
				// closure.
				UnityEngine.Application.logMessageReceived -= onLog;
				return refused;
			}
		}

		// the user has one of the chapter's two cards: the first step (one card) is reached, the last (both) is not
		private static UserState OneOfTwoCards()
		{
			var user = new UserState(7, "tester", 5);
			user.AddCard("ThorThorOdinson", 1);
			// The chapter's two cards, with 100 Gold for the first step and 500 Gold for the last.
			user.AddCollection("NormalCard_1", new List<string> { "ThorThorOdinson", "HelaHelaOdinsdottir" }, 0, 1, 2,
				new List<string[]> { new[] { "money", "Gold", "100" } }, new List<string[]> { new[] { "money", "Gold", "500" } });
			return user;
		}

		[Fact]
		public void TheCardCollectionsRewardIsGivenAndTheGaugeShowsIt()
		{
			// One claim: no refusal, the 100 Gold lands, the popup lists a single reward of 100,
			// and the card gauge's row now has lastReward 1.
			Assert.Null(Claim(OneOfTwoCards(), CollectionType.SpecialCard, "NormalCard_1", 1, out Listener shown, out ServerDataModule data));
			Assert.Equal(100, data.User.Money.ReadByKey(MoneyType.Gold).free);
			Assert.Equal(100, Assert.Single(shown.Opened.RewardDataList).Count);
			Assert.Equal(1, shown.Cards.CollectionRow.lastReward);
		}

		[Fact]
		public void ASecondClaimOfTheSameStepIsRefused()
		{
			// The second claim of the same step is refused, so the gold stays at the first step's
			// 100.
			Assert.NotNull(Claim(OneOfTwoCards(), CollectionType.SpecialCard, "NormalCard_1", 2, out Listener shown, out ServerDataModule data));
			Assert.Equal(100, data.User.Money.ReadByKey(MoneyType.Gold).free);
			Assert.Null(shown.Opened);
		}

		[Fact]
		public void TheStarCollectionsRewardIsGivenAndTheGaugeShowsIt()
		{
			var user = new UserState(7, "tester", 5);
			user.AddCollection("NormalStar_1", new List<string>(), 3, 3, 6,
				new List<string[]> { new[] { "money", "Gem", "5" } }, new List<string[]> { new[] { "money", "Gem", "20" } });
			// Star chapter: the first list's 5 Gem is paid, and the star gauge's row shows
			// lastReward 3.
			Assert.Null(Claim(user, CollectionType.SpecialStar, "NormalStar_1", 1, out Listener shown, out ServerDataModule data));
			Assert.Equal(5, data.User.Money.ReadByKey(MoneyType.Gem).free);
			Assert.Equal(3, shown.Stars.CollectionRow.lastReward);
		}
	}
}
