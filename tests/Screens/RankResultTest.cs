using System;
using ClientMV;
using ClientMV.Data;
using ClientMV.UI.Rank;
using EvtaRel.Duel;
using IxmeZa;
using Melvezo;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Assert = Xunit.Assert;
using DuelType = EvtaRel.Duel.DuelType;

namespace Tests.Screens
{
	// The rank result scene: after a won ranked AI duel MVStateModule keeps the result (ResultToShow) and switches to the
	// result scene, whose ModuleSetup registers RankResultSceneModule by name; its menu button goes back to the rank screen.
	[Collection("Engine")]
	public class RankResultTest
	{
		[Fact]
		public void TheRankResultScreensMenuButtonGoesBackToTheRankScreen()
		{
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
			// The same first tier user as RankedFinishTest's won rank duel: an AI match for
			// RankingPVE, with a Bronze3 record at tierScore 2.
			var user = RankedFinishTest.User(DuelType.RankingPVE, "rankingPVP", DB.DuelPVPTierDataRepository, "RankPVP_Bronze3", 2);
			var manager = new DuelRankingManagerModule();
			var state = new MVStateModule();
			EngineLoop.Start("RankResultTest", "MainUI");
			try
			{
				// A single finish. Play calls this record callback after the switch to the rank
				// result, so the scene is built once the result is kept.
				RankedFinishTest.Play(user, DuelType.RankingPVE, () => manager.Initiate(() => Assert.Fail("StartAI failed")), 1, () =>
				{
					// the result scene's objects the reward presentation looks up, then its ModuleSetup
					new GameObject("Product");
					SceneObjects.Build("UserProfile", typeof(ClientMV.UI.UserProfile), new GameObject("MainUILayoutCanvas"));
					Assert.True(GameSystem.DynamicRegisterModule("PlayRewardModule"));
					Assert.True(GameSystem.DynamicRegisterModule("RankResultSceneModule"));
					new RankResultUI.GoToMenu().Dispatch();
					// Nothing reads the shown record here, so null is enough.
					return null;
				}, out _, manager, new MVSceneLoadModule(), state, new RankingArenaModule(), new TestingModule());
			}
			finally
			{
				// Runs even when Play throws, so the loop is stopped before the next test in the
				// Engine collection.
				EngineLoop.Quit();
			}
			// Read after the loop has quit: the menu button's switch must already have reached
			// MVStateModule.
			Assert.Equal(MVStateModule.State.RankStandby, state.CurrentState);
		}
	}
}
