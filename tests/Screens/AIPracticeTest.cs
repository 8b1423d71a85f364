using System;
using System.Collections.Generic;
using System.Linq;
using ClientMV;
using ClientMV.Data;
using ClientMV.DuelScene;
using ClientMV.Presentation;
using ClientMV.Protocol;
using ClientMV.ReddotIndicator;
using ClientMV.UI.Friend;
using ClientMV.UI.Modal;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Action;
using GameServer;
using IxmeZa;
using Melvezo;
using SELRINOR.Network;
using Tests.Network;
using Xunit;
using Assert = Xunit.Assert;
using DuelType = EvtaRel.Duel.DuelType;

namespace Tests.Screens
{
	// The friend list's AI entry (FriendScrollItem -> FriendUIModule.AiDuelRequest) opens the deck select popup; its select
	// starts the AI practice (DuelFactory.CreateDuel(stageId) -> Stage.StartAIPractice with the current deck), whose duel
	// module (AIPracticeDuelModule) reports the end by Stage.FinishAIPractice; the result screen shows the practice's reward.
	[Collection("Engine")]
	public class AIPracticeTest
	{
		private class Listener : Module
		{
			public MVStateModule.SwitchToDuel Duel;
			public MVStateModule.SwitchToDuelResult Result;

			[Handler]
			private void On(ModalModule.OpenDeckSelectPopup msg)
			{
				msg.OnClickSelect();
			}

			[Handler]
			private void On(MVStateModule.SwitchToDuel msg)
			{
				Duel = msg;
			}

			[Handler]
			private void On(MVStateModule.SwitchToDuelResult msg)
			{
				Result = msg;
			}
		}

		// Plays an AI practice to a win (or a loss): returns the result scene's win, its rewards, the user's gold and
		// whether a second finish of the same practice went through.
		private static object[] Play(bool win)
		{
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
			var user = new UserState(7, "tester", 3);
			user.AddCard("SpiderManPeterParker", 1);
			user.AddDeck("Deck 1", "PlayerMale01", Enumerable.Repeat("SpiderManPeterParker", 12).ToList());
			user.SetAIPracticeRewards(new List<string[]> { new[] { "money", "Gold", "50" } }, new List<string[]> { new[] { "money", "Gold", "10" } });
			var data = new ServerDataModule();
			var listener = new Listener();
			using (var net = new Connected(user, data, new PlayerPrefsModule(), new CardModule(), new DeckModule(), new UserLevelDataModule(),
				new MailModule(), new RewardModule(), new HistoryModule(), new DuelSceneEndModule(), new ReddotIndicatorModule(), new FriendUIModule(), listener))
			{
				net.PumpUntil(() => data.User != null);
				new FriendUIModule.AiDuelRequest { stageId = JoinBattleLineModule.TUTORIAL_AI_PRACTICE_ID }.Dispatch();
				net.PumpUntil(() => listener.Duel != null);
				// the build config's server kind and battle config switch (Resources/BuildConfig is not shipped)
				GameSystem.Config.Set("FeatureMatrix", "Release");
				GameSystem.Config.SetBool("UseBattleConfig", true);
				var module = DuelFactory.CreateDuelModules(listener.Duel.DuelParameter.Type).OfType<DuelModule>().Single();
				GameSystem.RegisterModule(module);
				module.CreateDuel(listener.Duel.DuelParameter);
				var main = new DuelSceneMainModule();
				GameSystem.RegisterModule(main);
				main.StartDuel(module.Duel.MyPlayerNo, listener.Duel.DuelSceneParameter);
				module.AddDuelAction(new DuelActionGiveUpDuel(win ? module.Duel.MyPlayerNo.GetOppositePlayerNo() : module.Duel.MyPlayerNo));
				new ShowDuelResultMessage { Result = win ? PVPResult.Win : PVPResult.Lose }.Dispatch();
				net.PumpUntil(() => listener.Result != null);
				bool? again = null;
				module.Finish(PVPResult.Win, () => again = true, () => again = false);
				net.PumpUntil(() => again != null);
				return new object[] { listener.Result.IsWin, string.Join(",", listener.Result.RewardResult.Rewards.SelectMany(r => r).Select(r => r.ProductName + " " + r.Count)),
					data.User.Money.ReadByKey(MoneyType.Gold)?.free, again };
			}
		}

		// A practice's finish gives its win reward once: a second finish without a new start is refused.
		[Fact]
		public void AWonAIPracticeGivesItsWinRewardOnce()
		{
			Assert.Equal(new object[] { true, "Gold 50", 50, false }, Play(true));
		}

		// A lost practice gives its lose reward (the STAGE_LOSE_REWARD receipt the result also pops).
		[Fact]
		public void ALostAIPracticeGivesItsLoseReward()
		{
			Assert.Equal(new object[] { false, "Gold 10", 10, false }, Play(false));
		}
	}
}
