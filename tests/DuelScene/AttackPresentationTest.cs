using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using ClientMV;
using ClientMV.Data;
using ClientMV.DuelScene;
using ClientMV.Presentation;
using ClientMV.UI.StateSelector;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Action;
using EvtaRel.Duel.AI;
using IxmeZa;
using Melvezo;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using Assert = Xunit.Assert;
using Leader = EvtaRel.Duel.Leader;

namespace Tests.DuelScene
{
	[Collection("Engine")]
	public class AttackPresentationTest : IDisposable
	{
		class Receiver
		{
			public readonly List<PresentationMessageBase> Got = new List<PresentationMessageBase>();

			[Handler]
			void OnShown(PresentationMessageBase msg)
			{
				Got.Add(msg);
			}
		}

		static GameObject Child(GameObject parent, string name, params Type[] components)
		{
			var go = new GameObject(name, components);
			go.transform.SetParent(parent.transform);
			return go;
		}

		static void SetField(object target, string name, object value)
		{
			target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
		}

		// The battlefield scene's objects that BattlefieldModule and its views look up, with the values the scene sets.
		static void BuildBattlefield()
		{
			var root = new GameObject("Battlefield");
			SetField(root.AddComponent<ClientMV.DuelScene.Battlefield>(), "standardParameter", new ClientMV.DuelScene.Battlefield.StandardParameter());
			var slotLayer = Child(root, "SlotLayer");
			Child(root, "CharacterLayer");
			Child(root, "CardPortalLayer");
			Child(root, "MyLeader").AddComponent<ClientMV.DuelScene.Leader>();
			Child(root, "OpponentLeader").AddComponent<ClientMV.DuelScene.Leader>();
			var slots = Child(slotLayer, "Slots", typeof(RectTransform));
			for (var i = 0; i < EvtaRel.Duel.Battlefield.Size; i++)
			{
				var slot = Child(slots, "Slot" + i, typeof(ClientMV.DuelScene.Slot), typeof(StateSelector_V3));
				Child(slot, "ArrowGroup", typeof(StateSelector_V3));
				Child(slot, "Border_Character", typeof(StateSelector_V3));
			}
			foreach (var side in new[] { "My", "Opponent" })
			{
				var targets = Child(slotLayer, side + "LeaderTargets", typeof(RectTransform));
				for (var i = 0; i < EvtaRel.Duel.Battlefield.Column; i++)
					Child(targets, "Target" + i, typeof(RectTransform));
				var library = Child(Child(slotLayer, side + "Cardstack", typeof(RectTransform)), "Library").AddComponent<ClientMV.DuelScene.Library>();
				SetField(library, "cardBackImage", Child(root, side + "CardBack", typeof(Image)).GetComponent<Image>());
			}
		}

		static DuelModule StartDuel(Receiver receiver, string cardCombat = null)
		{
			GameSystem.Cleanup();
			Host.Program.Boot(null);
			Scheduler.Clear();
			BundleResources.LocalPath = PresentationData(cardCombat);
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
			GameSystem.Config.SetBool("UseBattleConfig", true);
			var deck = Enumerable.Repeat(new CardInfo("SpiderManPeterParker", 1), 12).ToList();
			var parameter = new DuelParameter(DuelType.PVE, PlayerNo.Player1,
				new[] { new Leader("PlayerMale01", 20, false), new Leader("PlayerFemale01", 20, false) },
				new[] { 20, 20 }, new[] { 20, 20 }, new[] { 1, 1 },
				new[] { new DeckInfo("Mine", "PlayerMale01", deck), new DeckInfo("AI", "PlayerFemale01", deck.ToList()) },
				new[] { AIMode.Default, AIMode.Default }, new[] { new AIScore(), new AIScore() },
				0, new[] { 3, 3 }, 0, new List<int> { 60 }, false);
			GameSystem.Config.Set("FeatureMatrix", "Release");
			var module = DuelFactory.CreateDuelModules(DuelType.PVE).OfType<DuelModule>().Single();
			GameSystem.RegisterModule(module);
			var main = new DuelSceneMainModule();
			GameSystem.RegisterModule(main);
			BuildBattlefield();
			var battlefield = new BattlefieldModule();
			GameSystem.RegisterModule(battlefield);
			GameSystem.RegisterModule(new CombatShotFactory());
			GameSystem.RegisterModule(new PresentationShotFactory());
			GameSystem.RegisterModule(new TriggerShotFactory());
			GameSystem.RegisterModule(new PresentationInterpreter());
			GameSystem.RegisterObject(receiver);
			module.CreateDuel(parameter);
			// the scene starts the battlefield with the leaders' cards (the duel's PlayerMale01/PlayerFemale01 are no cards: a
			// leader card the data holds stands for both)
			battlefield.Initialize(PlayerNo.Player1, PlayerNo.Player2, DB.CardDataRepository.CreateCard("LokiLaufeyson"), DB.CardDataRepository.CreateCard("LokiLaufeyson"));
			main.StartDuel(PlayerNo.Player1, null);
			module.StartDuel();
			return module;
		}

		// The game's data with the presentation data the asset bundles bring (not shipped), as DuelPresentationTest writes
		// it: the default combat presentations with their hit, a ranged one ("WebShot"), and, when given, the card's
		// presentation naming its character combat presentation.
		static string PresentationData(string cardCombat)
		{
			var root = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AttackPresentationData");
			var data = Path.Combine(root, "Data");
			Directory.CreateDirectory(Path.Combine(data, "Presentation", "Combat"));
			foreach (var file in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data")))
				File.Copy(file, Path.Combine(data, Path.GetFileName(file)), true);
			File.WriteAllText(Path.Combine(data, "DefaultCardPresentationData.json"),
				"{\"Name\":\"Default\",\"Common\":{\"Appear\":{\"Duration\":0.5},\"Hit\":{}}}");
			File.WriteAllText(Path.Combine(data, "CombatPresentationData.json"), "[\"DefaultCharacter\",\"DefaultLeader\",\"WebShot\"]");
			foreach (var name in new[] { "DefaultCharacter", "DefaultLeader", "WebShot" })
				File.WriteAllText(Path.Combine(data, "Presentation", "Combat", name + ".json"),
					"{\"FunctionName\":\"" + (name == "WebShot" ? "RangeDefault" : "Default") + "\",\"Duration\":0.5,\"HitData\":{\"Duration\":0.3},\"ProjectileData\":{\"ProjectileType\":\"Default\"},\"Timing\":{},\"Easing\":{},\"Prefab\":{},\"Discription\":{}}");
			var card = Path.Combine(data, "Presentation", "Card", "SpiderManPeterParker.json");
			Directory.CreateDirectory(Path.GetDirectoryName(card));
			File.Delete(card);
			if (cardCombat != null)
				File.WriteAllText(card, "{\"Name\":\"SpiderManPeterParker\",\"Common\":{\"Appear\":{\"Duration\":0.5},\"Hit\":{}},"
					+ "\"CombatData\":{\"CombatCharacterPresName\":\"" + cardCombat + "\"}}");
			return root;
		}

		// Ends phases until it is the given player's main phase, then plays what was queued.
		static void ToMainPhase(DuelModule module, PlayerNo player)
		{
			var duel = module.Duel;
			for (var i = 0; i < 20 && !(duel.Phase == Phase.MainPhase && duel.TurnSide == player); i++)
				new DuelSceneMainModule.AddActionMessage { Action = duel.CreateEndPhaseAction() }.Dispatch();
			Frames(300);
		}

		static void Frames(int count)
		{
			for (var i = 0; i < count; i++)
				EngineLoop.Step();
		}

		static void Play(IDuelAction action)
		{
			new DuelSceneMainModule.AddActionMessage { Action = action }.Dispatch();
		}

		// My character moved onto the enemy's attacks it: the rules record a CombatCharacter, CombatShotFactory makes its
		// melee shot from the battlefield's slots, and on the frames after it the scene's handlers get the attack on the
		// defender's slot and the defender's hit.
		[Fact]
		public void MovingOntoAnEnemyPlaysTheCombatShotOnTheFrameLoop()
		{
			var receiver = new Receiver();
			var module = StartDuel(receiver);
			var (attacker, defender) = MyCharacterNextToAnEnemy(module, receiver);

			Play(new DuelActionMoveCharacter(PlayerNo.Player1, SlotEnum.Slot5, SlotEnum.Slot4));
			Assert.Empty(receiver.Got.OfType<CharacterMeleeAttackMessage>());
			Frames(300);
			var attack = Assert.Single(receiver.Got.OfType<CharacterMeleeAttackMessage>());
			Assert.Equal((attacker, (int)SlotEnum.Slot4), (attack.CardID, attack.TargetSlotEnum));
			Assert.Contains(receiver.Got.OfType<HitCharacterMessage>(), hit => hit.SlotEnum == SlotEnum.Slot4);
			Assert.Contains(receiver.Got.OfType<SetCharacterHpMessage>(), hp => hp.CardID == defender && hp.Hp == module.FindCharacter(defender).GetHp());
		}

		// The attacker's card presentation names its combat presentation, whose function picks the shot: a ranged one
		// (RangeDefault) fires at the defender instead of the melee advance.
		[Fact]
		public void TheAttackersCombatPresentationChoosesTheShot()
		{
			var receiver = new Receiver();
			var module = StartDuel(receiver, "WebShot");
			var (attacker, _) = MyCharacterNextToAnEnemy(module, receiver);

			Play(new DuelActionMoveCharacter(PlayerNo.Player1, SlotEnum.Slot5, SlotEnum.Slot4));
			Frames(300);
			Assert.Equal(attacker, Assert.Single(receiver.Got.OfType<CharacterRangeAttackMessage>()).CardID);
			Assert.Empty(receiver.Got.OfType<CharacterMeleeAttackMessage>());
			Assert.Contains(receiver.Got.OfType<HitCharacterMessage>(), hit => hit.SlotEnum == SlotEnum.Slot4);
		}

		// My character on Slot5 and the opponent's on Slot4, my main phase again, the shots so far played.
		static (int, int) MyCharacterNextToAnEnemy(DuelModule module, Receiver receiver)
		{
			var duel = module.Duel;
			ToMainPhase(module, PlayerNo.Player1);
			var attacker = duel.GetPlayer(PlayerNo.Player1).GetHand().GetCardList().First().CardId;
			Play(new DuelActionRecruitCharacter(PlayerNo.Player1, attacker, SlotEnum.Slot5));
			ToMainPhase(module, PlayerNo.Player2);
			var defender = duel.GetPlayer(PlayerNo.Player2).GetHand().GetCardList().First().CardId;
			Play(new DuelActionRecruitCharacter(PlayerNo.Player2, defender, SlotEnum.Slot4));
			ToMainPhase(module, PlayerNo.Player1);
			receiver.Got.Clear();
			return (attacker, defender);
		}

		public void Dispose()
		{
			GameSystem.Cleanup();
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			var battlefield = GameObject.Find("Battlefield");
			if (battlefield != null)
				UnityEngine.Object.DestroyImmediate(battlefield);
		}
	}
}
