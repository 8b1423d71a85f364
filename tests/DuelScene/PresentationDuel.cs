using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using ClientMV;
using ClientMV.Data;
using ClientMV.DuelScene;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.AI;
using IxmeZa;
using Melvezo;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using ClientMV.UI.StateSelector;
using Leader = EvtaRel.Duel.Leader;

namespace Tests.DuelScene
{
	// A duel presented as the duel scene does it (DuelPresentationTest, AttackPresentationTest): the game's PvE duel module
	// (DuelFactory) with the scene's main module, battlefield, shot factories and interpreter, on the game's data.
	static class PresentationDuel
	{
		// The game's data with the presentation data the asset bundles bring (not shipped), as small files: the default
		// card presentation, the default combat presentations with their hit, a ranged one ("WebShot"), and, when given,
		// the card's presentation naming its character combat presentation.
		static string Data(string cardName, string cardCombat)
		{
			// The same temporary folder is used on every call. Each boot overwrites its files.
			var root = Path.Combine(Path.GetTempPath(), "PresentationDuelData");
			var data = Path.Combine(root, "Data");
			Directory.CreateDirectory(Path.Combine(data, "Presentation", "Combat"));
			// (the stage scenarios in Data/Scenario/Stage too: a campaign stage's duel waits for its start popup)
			var shipped = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data");
			// The shipped data is copied in full on every boot, overwriting earlier copies.
			foreach (var file in Directory.GetFiles(shipped, "*", SearchOption.AllDirectories))
			{
				var copy = Path.Combine(data, Path.GetRelativePath(shipped, file));
				Directory.CreateDirectory(Path.GetDirectoryName(copy));
				File.Copy(file, copy, true);
			}
			File.WriteAllText(Path.Combine(data, "DefaultCardPresentationData.json"),
				"{\"Name\":\"Default\",\"Common\":{\"Appear\":{\"Duration\":0.5},\"Hit\":{}}}");
			File.WriteAllText(Path.Combine(data, "CombatPresentationData.json"), "[\"DefaultCharacter\",\"DefaultLeader\",\"WebShot\"]");
			foreach (var name in new[] { "DefaultCharacter", "DefaultLeader", "WebShot" })
				File.WriteAllText(Path.Combine(data, "Presentation", "Combat", name + ".json"),
					"{\"FunctionName\":\"" + (name == "WebShot" ? "RangeDefault" : "Default") + "\",\"Duration\":0.5,\"HitData\":{\"Duration\":0.3},\"ProjectileData\":{\"ProjectileType\":\"Default\"},\"Timing\":{},\"Easing\":{},\"Prefab\":{},\"Discription\":{}}");
			var card = Path.Combine(data, "Presentation", "Card", cardName + ".json");
			Directory.CreateDirectory(Path.GetDirectoryName(card));
			// Deleting first stops a card file written by an earlier boot with a combat name from
			// surviving a call without one. File.Delete does nothing when the file is absent.
			File.Delete(card);
			if (cardCombat != null)
				File.WriteAllText(card, "{\"Name\":\"" + cardName + "\",\"Common\":{\"Appear\":{\"Duration\":0.5},\"Hit\":{}},"
					+ "\"CombatData\":{\"CombatCharacterPresName\":\"" + cardCombat + "\"}}");
			// Returns the root holding Data, not Data itself. PresentationMessagesTest puts its
			// localization folder beside Data under this root.
			return root;
		}

		// Both decks hold 12 of the card, both sides played by the test (no AI). The duel is switched to as the game does
		// (MVStateModule.SwitchToDuel): the duel scene loads, its objects are built on its load (the battlefield, or the
		// caller's scene holding it, the turn markers, a stage duel's objective board) with the scene's modules, and the
		// program opens the duel.
		public static DuelModule Start(string cardName, object receiver, string cardCombat = null, Action buildBattlefieldScene = null, params IModule[] sceneModules)
		{
			Boot(cardName, cardCombat);
			return Open(Parameter(DuelType.PVE, cardName), receiver, buildBattlefieldScene, sceneModules);
		}

		// The game booted on the data with the card's presentation, its start scene's sub scenes loaded.
		public static void Boot(string cardName, string cardCombat = null)
		{
			// Earlier modules are dropped before the boot.
			GameSystem.Cleanup();
			// the build's config is the one the host gives (not one a test before put in Resources)
			Resources.Folder.Remove(Config.BUILD_CONFIG_RESOURCE_PATH);
			Host.Program.Boot(null);
			Scheduler.Clear();
			// The path must be set before both DB init calls, which read the data from it.
			BundleResources.LocalPath = Data(cardName, cardCombat);
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
			// the start scene's sub scenes (sound, debug info) loaded first, as the boot does
			for (var i = 0; i < 600 && GameSystem.FindModule<LogCanvasController>() == null; i++)
				EngineLoop.Step();
		}

		// useDevOption: the script actions usable, as the game's DuelParameterFactory makes a duel that is no PvP one (a stage's
		// scenario adds its start popup so)
		public static DuelParameter Parameter(DuelType type, string cardName, bool useDevOption = false)
		{
			// Twelve copies of the card. The second deck gets its own list through ToList, so the
			// two DeckInfos share no list.
			var deck = Enumerable.Repeat(new CardInfo(cardName, 1), 12).ToList();
			return new DuelParameter(type, PlayerNo.Player1,
				new[] { new Leader("PlayerMale01", 20, false), new Leader("PlayerFemale01", 20, false) },
				new[] { 20, 20 }, new[] { 20, 20 }, new[] { 1, 1 },
				new[] { new DeckInfo("Mine", "PlayerMale01", deck), new DeckInfo("AI", "PlayerFemale01", deck.ToList()) },
				new[] { AIMode.Disable, AIMode.Disable }, new[] { new AIScore(), new AIScore() },
				0, new[] { 3, 3 }, 0, new List<int> { 60 }, useDevOption);
		}

		// Switches to the duel (the boot's MVStateModule) and steps frames until the duel scene has opened it.
		public static DuelModule Open(DuelParameter parameter, object receiver, Action buildBattlefieldScene = null, params IModule[] sceneModules)
		{
			return Open(new MVStateModule.SwitchToDuel { DuelParameter = parameter }, receiver, buildBattlefieldScene, sceneModules);
		}

		// (with the duel scene's parameter, as DuelFactory hands a stage duel's on)
		public static DuelModule Open(MVStateModule.SwitchToDuel switchToDuel, object receiver, Action buildBattlefieldScene = null, params IModule[] sceneModules)
		{
			var parameter = switchToDuel.DuelParameter;
			GameSystem.RegisterObject(receiver);
			// Ignores every scene load but the duel scene's, such as sub scene loads.
			Action<UnityEngine.SceneManagement.Scene, UnityEngine.SceneManagement.LoadSceneMode> build = (scene, mode) =>
			{
				if (scene.name != "DuelScene")
					return;
				(buildBattlefieldScene ?? BuildBattlefield)();
				TurnTimerTest.BuildTurnMarkers();
				if (parameter.stageID != 0)
					Tests.Screens.CampaignDuelTest.BuildObjectiveBoard();
				// The base modules are registered before the caller's scene modules.
				foreach (var module in new IModule[] { new DuelSceneMainModule(), new BattlefieldModule(), new CombatShotFactory(), new PresentationShotFactory(), new TriggerShotFactory(), new PresentationInterpreter() }.Concat(sceneModules))
					GameSystem.RegisterModule(module);
			};
			// Subscribed before the switch is dispatched, so a load during the dispatch or the
			// frames after it is seen.
			UnityEngine.SceneManagement.SceneManager.sceneLoaded += build;
			switchToDuel.Dispatch();
			// After 600 frames this returns whatever DuelModule exists, which may be null or hold
			// no duel.
			for (var i = 0; i < 600 && GameSystem.FindModule<DuelModule>()?.Duel == null; i++)
				EngineLoop.Step();
			// Unsubscribed so later scene loads in other tests build nothing.
			UnityEngine.SceneManagement.SceneManager.sceneLoaded -= build;
			return GameSystem.FindModule<DuelModule>();
		}

		// Steps frames until the given player's main phase has played: the scene ends the phases no player plays, and the
		// other player's main phase is ended as the end-turn input (AddActionMessage) does.
		public static void ToMainPhase(DuelModule module, PlayerNo player)
		{
			var duel = module.Duel;
			// Capped at 3000 frames. The loop stops only when the player's main phase is current
			// and nothing is scheduled.
			for (var i = 0; i < 3000 && !(duel.Phase == Phase.MainPhase && duel.TurnSide == player && Scheduler.IsEmpty()); i++)
			{
				// This is reached only in the other player's main phase, since the loop already
				// stops at the given player's once the scheduler is empty.
				if (duel.Phase == Phase.MainPhase && Scheduler.IsEmpty())
					new DuelSceneMainModule.AddActionMessage { Action = duel.CreateEndPhaseAction() }.Dispatch();
				EngineLoop.Step();
			}
		}

		public static void Frames(int count)
		{
			for (var i = 0; i < count; i++)
				EngineLoop.Step();
		}

		// the game's data again for the tests after these
		public static void Restore()
		{
			GameSystem.Cleanup();
			// Points back at the build folder that holds the shipped Data.
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
		}

		/// <summary>
		/// Unlike HandInputTest's Child, the parent must not be null here.
		/// </summary>
		static GameObject Child(GameObject parent, string name, params Type[] components)
		{
			var go = new GameObject(name, components);
			go.transform.SetParent(parent.transform);
			return go;
		}

		internal static void SetField(object target, string name, object value)
		{
			target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
		}

		// The battlefield scene's objects that BattlefieldModule and its views look up, with the values the scene sets.
		public static void BuildBattlefield()
		{
			var root = new GameObject("Battlefield");
			var battlefield = root.AddComponent<ClientMV.DuelScene.Battlefield>();
			SetField(battlefield, "standardParameter", new ClientMV.DuelScene.Battlefield.StandardParameter());
			SetField(battlefield, "blitzParameter", new ClientMV.DuelScene.Battlefield.BlitzParameter());
			var slotLayer = Child(root, "SlotLayer");
			Child(root, "CharacterLayer");
			Child(root, "CardPortalLayer");
			Child(root, "MyLeader").AddComponent<ClientMV.DuelScene.Leader>();
			Child(root, "OpponentLeader").AddComponent<ClientMV.DuelScene.Leader>();
			var slots = Child(slotLayer, "Slots", typeof(RectTransform));
			// One slot per Battlefield.Size, named Slot0 upward. The hand scene and the drag test
			// find them by these names.
			for (var i = 0; i < EvtaRel.Duel.Battlefield.Size; i++)
			{
				var slot = Child(slots, "Slot" + i, typeof(ClientMV.DuelScene.Slot), typeof(StateSelector_V3));
				Child(slot, "ArrowGroup", typeof(StateSelector_V3));
				Child(slot, "Border_Character", typeof(StateSelector_V3));
			}
			foreach (var side in new[] { "My", "Opponent" })
			{
				var targets = Child(slotLayer, side + "LeaderTargets", typeof(RectTransform));
				// One leader target per Battlefield.Column on each side.
				for (var i = 0; i < EvtaRel.Duel.Battlefield.Column; i++)
					Child(targets, "Target" + i, typeof(RectTransform));
				// The Library sits under the side's Cardstack, while its card back Image sits
				// directly under the battlefield root.
				var library = Child(Child(slotLayer, side + "Cardstack", typeof(RectTransform)), "Library").AddComponent<ClientMV.DuelScene.Library>();
				SetField(library, "cardBackImage", Child(root, side + "CardBack", typeof(Image)).GetComponent<Image>());
			}
		}
	}
}
