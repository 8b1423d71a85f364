using System;
using System.Collections.Generic;
using System.IO;
using ClientMV;
using ClientMV.AssetBundle;
using ClientMV.CardGetScene;
using ClientMV.Data;
using ClientMV.Presentation;
using ClientMV.UI;
using ClientMV.UI.Modal;
using GameServer;
using IxmeZa;
using Melvezo;
using SELRINOR.Network;
using Tests.Network;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Tests.Screens
{
	// Faults the card growth screens' sweep mended (level-up, decompose, grind, card get).
	[Collection("Engine")]
	public class CardGrowthSweepTest
	{
		/// <summary>
		/// Keeps the last decompose popup call and the last level-up shown.
		/// </summary>
		private class Listener : Module
		{
			public ModalModule.OpenDecomposePopupCall Decompose;
			public ShowCardLevelUp LevelUp;

			[Handler]
			private void On(ModalModule.OpenDecomposePopupCall msg)
			{
				Decompose = msg;
			}

			[Handler]
			private void On(ShowCardLevelUp msg)
			{
				LevelUp = msg;
			}
		}

		private const string Card = "IronManModel38TonyStark"; // Uncommon, max level 5, renewed by Data/CardRenewalData

		public CardGrowthSweepTest()
		{
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
		}

		// Data/CardLevelUpData stopped at level 3 while the cards go to level 5: the decompose popup of a reworked card at
		// max level (DecomposeSceneModule.GetSumGoldCost, the gold of its level-ups 1 to 4) added the table's -1 for level 4.
		[Fact]
		public void TheDecomposePopupOfAMaxLevelCardGivesBackTheGoldOfAllItsLevelUps()
		{
			// The user is level 5 and the card is at level 5, its maximum.
			var user = new UserState(7, "tester", 5);
			user.AddCard(Card, 5);
			// The rework ends an hour from now, so it is still running.
			user.AddCardRework(Card, 1, DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 3600, new List<string[]>(), 0);
			var data = new ServerDataModule();
			var listener = new Listener();
			using (var net = new Connected(user, data, new MailModule(), new CardModule(), new CardRenewalModule(), listener))
			{
				net.PumpUntil(() => data.User != null);
				GameSystem.DynamicRegisterModule("DecomposeSceneModule");
				new CardChangeLogPopup.Call_DecomposePopup { CardName = Card }.Dispatch();
				// 20 + 50 + 150 + 400 = 620 gold, one sum for each level-up from 1 to 4.
				Assert.Equal(20 + 50 + 150 + 400, listener.Decompose.Gold);
			}
		}

		// The deck editor's level-up (CardLevelUpModule.RequestCardLevelUp, which the level-up popup's button sends when the
		// particles pay for the copies short, CardLevelUpModule.IsUpgradable) was refused by the game-server stand-in, which
		// took no particles for missing copies; the level-up is shown and the particles are taken.
		[Fact]
		public void ALevelUpShortOfCopiesIsPaidWithParticles()
		{
			var user = new UserState(7, "tester", 5);
			user.AddCard(Card, 2);
			user.SetMoney("Gold", 50, 0);
			// 40 particles: 4 copies at 10 particles each.
			user.SetMoney("UncommonParticle", 4 * 10, 0);
			// Level 2 asks 4 copies and 50 gold. The user has the gold and pays the copies with
			// particles only.
			user.SetCardLevelUpCost(Card, 2, 4, 50); // Data/CardLevelUpData, Uncommon level 2; CardRarityData: 10 particles a copy
			user.SetCardLevelUpParticles(Card, "UncommonParticle", 10);
			var data = new ServerDataModule();
			var listener = new Listener();
			using (var net = new Connected(user, data, new MoneyModule(), new CardModule(), new UserLevelDataModule(), new CardLevelUpModule(), listener))
			{
				net.PumpUntil(() => data.User != null);
				Assert.True(CardLevelUpModule.IsUpgradable(Card));
				new CardLevelUpModule.RequestCardLevelUp { CardName = Card, Level = 2 }.Dispatch();
				net.PumpUntil(() => listener.LevelUp != null);
				Assert.Equal(3, listener.LevelUp.AfterLevel);
				// All 40 particles are spent on the 4 copies.
				Assert.Equal(0, data.User.Money.ReadByKey(EvtaRel.MoneyType.UncommonParticle).free);
			}
		}

		// The card get presentation (ShowCardGet, as the reward screen sends it for a new card) gives the character's sprite
		// and a new stencil material to its three masks; CardGetPresentation looked up its third mask under the second's name
		// (Fx_CharacterBack02, where CardGetModule's is Fx_CharacterBack03), so the third was never set.
		[Fact]
		public void TheCardGetPresentationSetsUpAllThreeCharacterMasks()
		{
			// The third mask must get the same material as the first.
			ShowCardGet(null, masks => Assert.Same(masks.Find("Fx_CharacterBack").GetComponent<Image>().material, masks.Find("Fx_CharacterBack03").GetComponent<Image>().material));
		}

		// The card's image in its bundle folder (carddata/<card>/character): the card get presentation's masks show it (an
		// image asked for as a Sprite loaded as null from a bundle, so no card art showed anywhere).
		[Fact]
		public void TheCardGetPresentationShowsTheCardsImageFromItsBundle()
		{
			// A folder of its own for each run, so runs cannot share files. The finally deletes
			// it.
			string root = Path.Combine(Path.GetTempPath(), "cardget-bundles-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(root, "carddata", Card.ToLowerInvariant()));
			// A 300 by 400 image, so the sprite's size shows that this file was loaded.
			File.WriteAllBytes(Path.Combine(root, "carddata", Card.ToLowerInvariant(), "character.jpg"), new Texture2D(300, 400).EncodeToJPG());
			try
			{
				ShowCardGet(root, masks => Assert.Equal(new Vector2(300, 400), masks.Find("Fx_CharacterBack").GetComponent<Image>().sprite.rect.size));
			}
			finally
			{
				Directory.Delete(root, true);
			}
		}

		// Shows the card get (as the reward screen sends it for a new card) with the card bundles of the folder given, if any
		private static void ShowCardGet(string bundleRoot, Action<Transform> check)
		{
			EngineLoop.Start("CardGrowthSweepTest", "MainUI");
			// Cleanup and Initialize give the module system a fresh start for the MainUI scene.
			GameSystem.Cleanup();
			GameSystem.Initialize();
			// Without a folder no AssetBundleModule is registered. The bundle path is set before
			// it registers.
			if (bundleRoot != null)
			{
				GameSystem.Config.Set(AssetBundleModule.BUNDLE_PATH_CONFIG_KEY, bundleRoot);
				GameSystem.RegisterModule(new AssetBundleModule());
			}
			var assets = new GameObject("Assets");
			// An inactive holder, so the prefabs are never live themselves.
			assets.SetActive(false);
			var prefab = SceneObjects.Build("CardGetRoot_New", typeof(CardGetPresentation), assets);
			SceneObjects.Build("DetailCardAnchor", typeof(GameObject), prefab);
			var overlay = new GameObject("SimpleOverlay");
			SceneObjects.Build("OverlayImage", typeof(Image), overlay).transform.SetParent(overlay.transform);
			overlay.transform.SetParent(assets.transform);
			Resources.Folder["Prefabs/Cutscene/CardGet/CardGetRoot_New"] = prefab;
			Resources.Folder["Prefabs/Cutscene/SimpleOverlay"] = overlay;
			try
			{
				var root = new GameObject("Root");
				GameSystem.RegisterModule(new PresentationHandlingModule());
				new ShowCardGet { CardName = Card }.Dispatch();
				// The presentation is placed as Root's first child, and its masks lie under
				// Timeline/3rd/Card_creat_new.
				check(root.transform.GetChild(0).Find("Timeline/3rd/Card_creat_new"));
			}
			finally
			{
				// Prefabs and modules are removed even when the check fails, so the next test in
				// the Engine collection starts empty.
				Resources.Folder.Remove("Prefabs/Cutscene/CardGet/CardGetRoot_New");
				Resources.Folder.Remove("Prefabs/Cutscene/SimpleOverlay");
				GameSystem.UnregisterAllModules();
				GameSystem.Cleanup();
				EngineLoop.Quit();
			}
		}
	}
}
