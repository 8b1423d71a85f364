using System;
using ClientMV;
using ClientMV.Data;
using ClientMV.Roguelike;
using IxmeZa;
using Melvezo;
using Xunit;
using Assert = Xunit.Assert;

namespace Tests.Screens
{
	// Faults found by the roguelike / world map / stage sweep (round 2): each test takes the job that failed.
	[Collection("Engine")]
	public class StageSweepTest
	{
		// The roguelike's card reward (ReviseDeckPopup.Initialize after a won duel or a revise cut) draws MAX_REVISABLE_CARD_COUNT
		// new cards, each of a rarity rolled by the run's dice (Common..Epic) from its card pool; a rarity with no card in the
		// pool threw (Data/CardData had no Uncommon card of the pool).
		[Fact]
		public void TheRoguelikeCardRewardDrawsCardsOfEveryRarity()
		{
			GameSystem.Cleanup();
			GameSystem.Initialize();
			try
			{
				BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
				DB.PreAssetBundleInit();
				DB.PostAssetBundleInit();
				Assert.True(GameSystem.DynamicRegisterModule("RoguelikeModule"));
				new MVStateModule.SwitchToRoguelike().Dispatch();
				var run = GameSystem.FindModule<RoguelikeModule>();
				UnityEngine.Random.InitState(1);
				for (int i = 0; i < 10; i++)
					Assert.Equal(RoguelikeModule.MAX_REVISABLE_CARD_COUNT, run.GetRevisableCardNames().Length);
			}
			finally
			{
				GameSystem.UnregisterAllModules();
				GameSystem.Cleanup();
			}
		}
	}
}
