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
using Tests.DuelScene;
using Tests.Network;
using UnityEngine.StandIn;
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
		// Plays an AI practice (opened by the duel scene, DuelStartTest.StartAIPractice) to a win (or a loss, the opponent or
		// the player giving up; the end presentation reports it): returns the result scene's win, its rewards, the user's
		// gold and whether a second finish of the same practice went through.
		private static object[] Play(bool win)
		{
			// Collects what the duel scene reports, including the result screen's data.
			var seen = new DuelStartTest.Listener();
			try
			{
				using (var net = DuelStartTest.StartAIPractice(seen))
				{
					var module = GameSystem.FindModule<DuelModule>();
					// To win, the opponent gives up; to lose, the player does.
					module.AddDuelAction(new DuelActionGiveUpDuel(win ? module.Duel.MyPlayerNo.GetOppositePlayerNo() : module.Duel.MyPlayerNo));
					// Each pass ends the frame and steps the loop, so the end presentation runs
					// until the result arrives.
					net.PumpUntil(() => { GameSystem.EndFrame(); EngineLoop.Step(); return seen.Result != null; });
					bool? again = null;
					// A second finish of the same practice must reach the refusal callback, which
					// sets false.
					module.Finish(PVPResult.Win, () => again = true, () => again = false);
					net.PumpUntil(() => again != null);
					// Rewards are flattened to "name count", joined by commas, for example "Gold
					// 50". Gold is read after the finish. It is null if the user has no Gold row.
					return new object[] { seen.Result.IsWin, string.Join(",", seen.Result.RewardResult.Rewards.SelectMany(r => r).Select(r => r.ProductName + " " + r.Count)),
						GameSystem.FindModule<ServerDataModule>().User.Money.ReadByKey(MoneyType.Gold)?.free, again };
				}
			}
			finally
			{
				// In finally, so the next test in the collection starts without this folder and
				// with the loop stopped.
				UnityEngine.Resources.Folder.Remove("Prefabs/UI/Character");
				EngineLoop.Quit();
			}
		}

		// A practice's finish gives its win reward once: a second finish without a new start is refused.
		[Fact]
		public void AWonAIPracticeGivesItsWinRewardOnce()
		{
			// A win gives 50 Gold from none, and the second finish is refused.
			Assert.Equal(new object[] { true, "Gold 50", 50, false }, Play(true));
		}

		// A lost practice gives its lose reward (the STAGE_LOSE_REWARD receipt the result also pops).
		[Fact]
		public void ALostAIPracticeGivesItsLoseReward()
		{
			// A loss gives 10 Gold, and the second finish is refused.
			Assert.Equal(new object[] { false, "Gold 10", 10, false }, Play(false));
		}
	}
}
