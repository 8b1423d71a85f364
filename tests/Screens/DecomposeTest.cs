/*
 * Drives card decomposition through the client's modules over the connection Connected builds from
 * a UserState. `Decompose` gives the user the card and a rework entry with its rewards. It
 * connects, registers the decompose scene module and dispatches the decompose message. It then
 * waits on a later request, so the grind's answer has been handled, and returns the reward popup
 * call that was caught, if any. The tests check that call and the server's user document.
 */
using System;
using System.Collections.Generic;
using ClientMV;
using ClientMV.Data;
using ClientMV.UI;
using ClientMV.UI.Modal;
using EvtaRel;
using GameServer;
using IxmeZa;
using Melvezo;
using SELRINOR.Network;
using Tests.Network;
using Xunit;

namespace Tests.Screens
{
	// The decompose scene (MVStateModule.State.Decompose) registers DecomposeSceneModule by name; the decompose popup's
	// button dispatches DecomposePopup.DecomposeCard, which CardModule.GrindCard sends as the server's Card.GrindReworked.
	// IronManModel38TonyStark is the card Data/CardRenewalData renews.
	[Collection("Engine")]
	public class DecomposeTest
	{
		/// <summary>
		/// Keeps the last reward popup call it sees; null means no reward was shown, which the
		/// refusal test relies on.
		/// </summary>
		private class RewardListener : Module
		{
			public ModalModule.OpenMailRewardCall Opened;

			[Handler]
			private void OnOpen(ModalModule.OpenMailRewardCall call)
			{
				Opened = call;
			}
		}

		/// <summary>
		/// The one card name shared by the user setup, the dispatched message and every assertion.
		/// </summary>
		private const string Card = "IronManModel38TonyStark";

		public DecomposeTest()
		{
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
		}

		private static ModalModule.OpenMailRewardCall Decompose(int reworkCount, out ServerDataModule data)
		{
			var user = new UserState(7, "tester", 5);
			user.AddCard(Card, 3);
			// The rework ends 3600 seconds from now, so its entry is still running when the card
			// is decomposed.
			long endTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 3600;
			// The tests expect this entry's 20 RareParticle and 300 Gold back, and pass 1 or 2 as
			// the rework count.
			user.AddCardRework(Card, reworkCount, endTime, new List<string[]> { new[] { "money", "RareParticle", "20" } }, 300);
			data = new ServerDataModule();
			var rewards = new RewardListener();
			using (var net = new Connected(user, data, new MailModule(), new CardModule(), new CardRenewalModule(), rewards))
			{
				// Lambdas cannot capture an out parameter, so the lambda below captures this local
				// copy instead.
				var server = data;
				net.PumpUntil(() => server.User != null);
				GameSystem.DynamicRegisterModule("DecomposeSceneModule");
				// Gold 300 matches the rework entry's 300.
				new DecomposePopup.DecomposeCard { CardName = CardName.FromRawValue(Card), Gold = 300 }.Dispatch();
				bool fenced = false; // answered after any request sent before it
				// The request's empty list changes nothing; success and error both end the wait.
				net.Rpc.Card.AddSeenAsync(new List<CardName>(), r => fenced = true, e => fenced = true);
				net.PumpUntil(() => fenced);
				// Null when the server refused the grind.
				return rewards.Opened;
			}
		}

		[Fact]
		public void DecomposingTakesTheCardAndGivesParticlesAndGold()
		{
			var opened = Decompose(1, out ServerDataModule data);
			Assert.Null(data.User.Card.ReadByKey(CardName.FromRawValue(Card)));
			Assert.Equal(20, data.User.Money.ReadByKey(MoneyType.RareParticle).free);
			Assert.Equal(300, data.User.Money.ReadByKey(MoneyType.Gold).free);
			// The counts follow the reward order: particles first, then gold.
			Assert.Equal(new[] { 20, 300 }, opened.RewardDataList.ConvertAll(r => r.Count));
		}

		// two copies to grind, one owned: the server refuses, nothing changes and no reward is shown
		[Fact]
		public void DecomposingMoreCopiesThanOwnedIsRefused()
		{
			var opened = Decompose(2, out ServerDataModule data);
			Assert.Null(opened);
			Assert.Equal(3, data.User.Card.ReadByKey(CardName.FromRawValue(Card)).level);
			// The user never had RareParticle, so a refused grind leaves no row at all.
			Assert.Null(data.User.Money.ReadByKey(MoneyType.RareParticle));
		}
	}
}
