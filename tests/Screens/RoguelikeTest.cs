using System;
using System.Linq;
using ClientMV;
using ClientMV.Data;
using ClientMV.DuelScene;
using ClientMV.Presentation;
using ClientMV.Protocol;
using ClientMV.Roguelike;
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
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Assert = Xunit.Assert;
using DuelType = EvtaRel.Duel.DuelType;

namespace Tests.Screens
{
	// The roguelike: the test menu's "Enter Roguelike Mode" dispatches MVStateModule.SwitchToRoguelike; RoguelikeModule (a scene's
	// ModuleSetup registers it by name) opens its map's next page. The map's start (RoguelikeSceneMain.StartDuel) processes the
	// page's duel cut: DuelFactory.CreateDuel(RoguelikeStageData) makes the duel from the run's deck and hp (no server call).
	// At its end RoguelikeDuelModule.Finish keeps the leader's hp and DuelSceneEndModule switches back to the map: won, the next
	// page; lost, the run starts over. A power-up cut taken changes the run's rules (PowerUp_D: rests heal nothing).
	[Collection("Engine")]
	public class RoguelikeTest
	{
		/// <summary>
		/// Keeps the last duel start, so a test can read the deck and stage the duel was started
		/// with.
		/// </summary>
		private class SwitchListener : Module
		{
			public MVStateModule.SwitchToDuel Got;

			[Handler]
			private void On(MVStateModule.SwitchToDuel msg)
			{
				Got = msg;
			}
		}

		/// <summary>
		/// The data is loaded before the module is registered; the switch message then has it open
		/// its map.
		/// </summary>
		private static RoguelikeModule Enter()
		{
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
			// False means no module of that name, which fails here instead of at the null module
			// below.
			Assert.True(GameSystem.DynamicRegisterModule("RoguelikeModule"));
			new MVStateModule.SwitchToRoguelike().Dispatch();
			return GameSystem.FindModule<RoguelikeModule>();
		}

		// Plays the first page's duel to its end (won or conceded), then runs onMap back on the map; returns the duel's start message
		private static MVStateModule.SwitchToDuel PlayFirstDuel(bool win, out RoguelikeModule run, out int hpLeft, Action<Connected> onMap = null)
		{
			var data = new ServerDataModule();
			var listener = new SwitchListener();
			using (new DuelStartTest.SceneOnLoad())
			using (var net = new Connected(new UserState(7, "tester", 3), data, new PlayerPrefsModule(), new CardModule(), new DeckModule(),
				new UserLevelDataModule(), new MailModule(), new RewardModule(), new DuelSceneEndModule(), listener, new MVSceneLoadModule(), new MVStateModule()))
			{
				net.PumpUntil(() => data.User != null);
				run = Enter();
				// Damage taken before the duel, so the duel's leader hp shows what the run carries
				// in: DEFAULT_HP - 1000.
				new RoguelikeModule.DamageLeaderHp { Damage = 1000 }.Dispatch();
				// the map's start (RoguelikeSceneMain.StartDuel): the page's duel cut
				var page = run.GetCurrentEventPage();
				// Only the page's first duel cut is selected and processed; the loop stops there.
				foreach (var c in page)
				{
					if (c is DuelEventCut)
					{
						page.SelectEventNode(c);
						c.Process(run);
						break;
					}
				}
				// the duel scene opens the duel, the opponent (or the player) gives up and the end presentation sends the result
				var module = DuelStartTest.Opened(net);
				var me = module.Duel.MyPlayerNo;
				module.AddDuelAction(new DuelActionGiveUpDuel(win ? me.GetOppositePlayerNo() : me));
				// Read right after the give-up, before the run's Finish keeps it.
				hpLeft = module.Duel.UserPlayer.HP;
				// The out parameter cannot be used inside the lambda below.
				var r = run;
				// Any new page object ends the wait: the next page on a win, a fresh first page on
				// a loss.
				DuelStartTest.Frames(net, () => r.GetCurrentEventPage() != page);
				onMap?.Invoke(net);
				return listener.Got;
			}
		}

		[Fact]
		public void AWonStageDuelKeepsTheRunsHpAndOpensTheNextPage()
		{
			var started = PlayFirstDuel(true, out RoguelikeModule run, out int hpLeft);
			// The run's starting deck, in order; it comes from the run, not from the user's decks.
			Assert.Equal(new[] { "GwenpoolGwenPoole", "Badcop", "Gangster", "ColonyOfAnts", "SHIELDOperationsAgent", "IkariIkari", "PunisherFrankCastle",
				"MindlessOnesBlaster", "DevilDinosaurDevilDinosaur", "SifSif", "SharpshootersArrow", "CommonEnemy" },
				started.DuelParameter.GetDeckInfo(started.DuelParameter.MyPlayerNo).Cards.Select(c => c.CardName));
			Assert.Equal(500001, started.DuelParameter.stageID);
			Assert.Equal(2, run.GetCurrentEventPage().Number);
			// The duel's leader hp and the run's hp must agree: both DEFAULT_HP - 1000.
			Assert.Equal(new[] { RoguelikeModule.DEFAULT_HP - 1000, RoguelikeModule.DEFAULT_HP - 1000 }, new[] { hpLeft, run.UserStatus.Hp });
		}

		// Back on the map after a won duel (the map's scene object, its cut buttons copies of its hidden templates): a button
		// for each cut of the new page, and the duel's card reward (ReviseDeckPopup, copies of its first card button) offers
		// the new cards. The copies, inactive when made, found no Text in their children: the map and the reward threw.
		[Fact]
		public void TheMapAfterAWonDuelShowsItsCutsAndTheCardReward()
		{
			// The prefab entry is removed in the finally so later tests do not load this popup.
			try
			{
				PlayFirstDuel(true, out _, out _, net =>
				{
					// built on the map scene (the engine's start and the scene loads before left none of them)
					var assets = new GameObject("Assets");
					// Inactive, so the templates built under it are inactive, as the copies made
					// from them are.
					assets.SetActive(false);
					var popup = SceneObjects.Build("ReviseDeckPopup", typeof(ReviseDeckPopup), assets);
					// Each container gets a card button template with a Text child, the part the
					// copies failed to find.
					foreach (var container in new[] { "NewCardButtonContainer", "DeckCardButtonContainer" })
						SceneObjects.Build("Text", typeof(Text), SceneObjects.Build("CardButton", typeof(Button), popup.transform.Find(container).gameObject));
					var map = SceneObjects.Build("RoguelikeSceneMain", typeof(RoguelikeSceneMain), assets);
					// One button template for each event type, each with its Text child.
					foreach (RoguelikeEventType type in Enum.GetValues(typeof(RoguelikeEventType)))
						SceneObjects.Build("Text", typeof(Text), SceneObjects.Build(type + "EventNodeButton", typeof(Button), map.transform.Find("NodeButtonContainer").gameObject));
					Resources.Folder["Prefabs/UI/ReviseDeckPopup"] = popup;
					GameSystem.RegisterModule(new ModalModule());
					// Taken out of the inactive Assets so the map itself is active and handles the
					// page.
					map.transform.SetParent(null);
					net.PumpUntil(() => UnityEngine.Object.FindObjectOfType<ReviseDeckPopup>() != null);
					var cuts = map.transform.Find("NodeButtonContainer").Cast<Transform>().Where(b => b.gameObject.activeSelf);
					// Only active buttons with text count; there must be one for each cut of the
					// current page.
					Assert.Equal(GameSystem.FindModule<RoguelikeModule>().GetCurrentEventPage().Count, cuts.Count(b => b.GetComponentInChildren<Text>().text != ""));
					var cards = UnityEngine.Object.FindObjectOfType<ReviseDeckPopup>().transform.Find("NewCardButtonContainer").Cast<Transform>().Where(b => b.gameObject.activeSelf);
					Assert.Equal(RoguelikeModule.MAX_REVISABLE_CARD_COUNT, cards.Count());
				});
			}
			finally
			{
				Resources.Folder.Remove("Prefabs/UI/ReviseDeckPopup");
			}
		}

		[Fact]
		public void ALostStageDuelStartsTheRunOverAtFullHp()
		{
			PlayFirstDuel(false, out RoguelikeModule run, out _);
			// A loss starts the run over, back on page 1.
			Assert.Equal(1, run.GetCurrentEventPage().Number);
			Assert.Equal(RoguelikeModule.DEFAULT_HP, run.UserStatus.Hp);
		}

		// The map's cuts, walked page by page (a new chapter once one is cleared) until a power-up D cut came up; a rest
		// heals before it is taken and not after (PowerUp_D takes healing powers out of the chain)
		[Fact]
		public void ATakenPowerUpDStopsRestsHealing()
		{
			// Run without a connection: data and the run only, with modules dropped in the finally
			// for later tests.
			GameSystem.Cleanup();
			GameSystem.Initialize();
			try
			{
				var run = Enter();
				PowerUpEventCut powerUpD = null;
				RestEventCut rest = null;
				// Ends only once both cuts have been seen; pages keep being set up until then.
				while (powerUpD == null || rest == null)
				{
					foreach (var cut in run.GetCurrentEventPage())
					{
						// An unknown cut is looked through to the cut it stands for.
						var actual = cut is UnknownEventCut unknown ? unknown.ActualEventCut : cut;
						// A power-up counts only when it is PowerUp_D; otherwise the earlier find
						// is kept.
						powerUpD = actual is PowerUpEventCut p && p.PowerUp is PowerUp_D ? p : powerUpD;
						rest = actual as RestEventCut ?? rest;
					}
					run.SetupNextEventPage();
				}
				// The expected 500 is the hp left after this damage, before the first rest.
				new RoguelikeModule.DamageLeaderHp { Damage = 2500 }.Dispatch();
				rest.Process(run);
				// The hp after one rest, with PowerUp_D not yet taken.
				int healed = run.UserStatus.Hp;
				powerUpD.Process(run);
				rest.Process(run);
				// The first rest heals REST_HP_RECOVERY_AMOUNT; the rest after PowerUp_D leaves
				// the hp where it was.
				Assert.Equal(new[] { 500 + RoguelikeModule.REST_HP_RECOVERY_AMOUNT, healed }, new[] { healed, run.UserStatus.Hp });
			}
			finally
			{
				GameSystem.UnregisterAllModules();
				GameSystem.Cleanup();
			}
		}
	}
}
