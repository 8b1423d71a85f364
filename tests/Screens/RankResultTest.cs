using System;
using System.Linq;
using System.Reflection;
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
			var user = RankedFinishTest.User(DuelType.RankingPVE, "rankingPVP", DB.DuelPVPTierDataRepository, "RankPVP_Bronze3", 2);
			var manager = new DuelRankingManagerModule();
			var state = new MVStateModule();
			EngineLoop.Start("RankResultTest", "MainUI");
			try
			{
				RankedFinishTest.Play(user, DuelType.RankingPVE, () => manager.Initiate(() => Assert.Fail("StartAI failed")), 1, () =>
				{
					// the result scene's objects the reward presentation looks up, then its ModuleSetup
					new GameObject("Product");
					SceneObjectsOf(typeof(ClientMV.UI.UserProfile), null, new GameObject("MainUILayoutCanvas").transform);
					Assert.True(GameSystem.DynamicRegisterModule("PlayRewardModule"));
					Assert.True(GameSystem.DynamicRegisterModule("RankResultSceneModule"));
					new RankResultUI.GoToMenu().Dispatch();
					return null;
				}, out _, manager, new MVSceneLoadModule(), state, new RankingArenaModule(), new TestingModule());
			}
			finally
			{
				EngineLoop.Quit();
			}
			Assert.Equal(MVStateModule.State.RankStandby, state.CurrentState);
		}

		// A view's object (under parent) with, first, the parts its [SceneObject("./...")] fields look up, each built so
		private static GameObject SceneObjectsOf(Type view, string name = null, Transform parent = null)
		{
			var root = new GameObject(name ?? view.Name, typeof(RectTransform));
			root.transform.SetParent(parent);
			foreach (FieldInfo field in view.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
			{
				var path = field.GetCustomAttribute<SceneObjectAttribute>()?.PathTokens;
				if (path == null || path[0] != "." || !(typeof(Component).IsAssignableFrom(field.FieldType) || field.FieldType == typeof(GameObject)))
					continue;
				Transform at = root.transform;
				for (int i = 1; i < path.Length; i++)
					at = at.Find(path[i]) ?? SceneObjectsOf(i < path.Length - 1 ? typeof(GameObject) : field.FieldType, path[i], at).transform;
				if (field.FieldType != typeof(GameObject) && at.GetComponent(field.FieldType) == null)
					at.gameObject.AddComponent(field.FieldType);
			}
			if (view != typeof(GameObject))
				root.AddComponent(view);
			return root;
		}
	}
}
