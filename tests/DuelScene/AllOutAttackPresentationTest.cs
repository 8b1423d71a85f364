using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ClientMV.Data;
using ClientMV;
using ClientMV.DuelScene;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel.Action;
using Melvezo;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Assert = Xunit.Assert;

namespace Tests.DuelScene
{
	/// <summary>
	/// These tests share the engine's static state with the other "Engine" tests, and xUnit runs
	/// tests of one collection one at a time.
	/// </summary>
	[Collection("Engine")]
	public class AllOutAttackPresentationTest : IDisposable
	{
		class Receiver
		{
			/// <summary>
			/// Every presentation message the scene sends, in the order it arrives.
			/// </summary>
			public readonly List<PresentationMessageBase> Got = new List<PresentationMessageBase>();

			[Handler]
			void OnShown(PresentationMessageBase msg)
			{
				Got.Add(msg);
			}
		}

		// My third character fills a line (one recruit a turn): at the battle-line phase the rules record an AllOutAttack,
		// PresentationShotFactory makes its AllOutAttackShot, whose options (AllOutAttackOptionModule, from
		// Data/BattlelineAttackOptionData) pick the leader's speech, and on the frames after it the scene gets the attack's
		// start, each attacker's melee attack and hit on the opponent leader with the leader's new HP, and its end.
		[Fact]
		public void AFullLinePlaysTheAllOutAttackShotOnTheFrameLoop()
		{
			var receiver = new Receiver();
			var module = PresentationDuel.Start("AsgardianWarrior", receiver, null, PresentationDuel.BuildBattlefield, new AllOutAttackOptionModule());
			var attackers = FillALine(module, receiver);

			// The attack's messages run from its initialize message up to, but not including, its
			// end message.
			var attack = receiver.Got.SkipWhile(msg => !(msg is AllOutAttackInitializeMessage)).TakeWhile(msg => !(msg is AllOutAttackEndMessage)).ToList();
			Assert.NotEmpty(attack);
			// Only one attack can appear, because FillALine clears the messages before each
			// recruit.
			Assert.Single(receiver.Got.OfType<AllOutAttackEndMessage>());
			Assert.Contains(attack, msg => msg is ClientMV.DuelScene.Leader.LeaderNormalSpeech);
			// The attackers melee in recruit order: Slot1, Slot2, Slot3.
			Assert.Equal(attackers, attack.OfType<CharacterMeleeAttackMessage>().Select(msg => msg.CardID));
			Assert.Equal(3, attack.OfType<BattlelineAttackHitMessage>().Count());
			// Each hit takes 1 off the opponent's 20 HP.
			Assert.Equal(new[] { 19, 18, 17 }, attack.OfType<SetLeaderHpMessage>().Where(hp => hp.Player == PlayerNo.Player2).Select(hp => hp.Hp));
			Assert.Equal(17, module.Duel.GetPlayer(PlayerNo.Player2).HP);
		}

		// The line attacks again each of my turns; the attack that takes the opponent leader's last HP is the finishing one:
		// its last hit plays the finish sequence (perfect: my leader's HP is full) instead of the smash, and the duel ends.
		[Fact]
		public void TheAttackThatDefeatsTheOpponentLeaderPlaysTheFinish()
		{
			var receiver = new Receiver();
			var module = PresentationDuel.Start("AsgardianWarrior", receiver, null, PresentationDuel.BuildBattlefield, new AllOutAttackOptionModule());
			FillALine(module, receiver);
			var opponent = module.Duel.GetPlayer(PlayerNo.Player2);
			// Each round trip passes my turn end, where the line attacks for 3 in all: 17, 14, 11,
			// 8, 5, 2. It stops at 2, so the next attack is the finishing one. The cap of 10 turns
			// stops a line that never attacks.
			for (var turn = 0; turn < 10 && opponent.HP > 3; turn++)
			{
				PresentationDuel.ToMainPhase(module, PlayerNo.Player2);
				PresentationDuel.ToMainPhase(module, PlayerNo.Player1);
			}
			// Only the finishing attack's messages are counted.
			receiver.Got.Clear();

			PresentationDuel.ToMainPhase(module, PlayerNo.Player2);
			// The finish is perfect because the opponent has no characters, so my leader's HP
			// stays full.
			Assert.True(Assert.Single(receiver.Got.OfType<AllOutAttackPlayFinishSequenceMessage>()).IsPerfect);
			Assert.Empty(receiver.Got.OfType<AllOutAttackPlaySmashSequenceMessage>());
			Assert.True(module.Duel.IsDuelEnd);
			Assert.Equal(PlayerNo.Player1, module.Duel.Winner);
		}

		// The attack hides the HUD boards and both hands 0.9 s after the leaders rise (AllOutAttackModule, the scene's handler of
		// the attack's messages) and, at its end, shows again what was shown before it: the player's hand is back.
		[Fact]
		public void TheAttackShowsThePlayersHandAgainAtItsEnd()
		{
			var receiver = new Receiver();
			// The effect pool starts empty before this scene is built.
			EffectPrefabPool.Cleanup();
			var module = PresentationDuel.Start("AsgardianWarrior", receiver, null, BuildAttackScene, new ClientMV.Cutscene.CutsceneController(),
				new ClientMV.UI.DetailCardModule(), new MyPlayerHandModule(), new AllOutAttackOptionModule(), new OpponentPlayerHandModule(), new AllOutAttackModule());
			var hand = GameSystem.FindModule<MyPlayerHandModule>();
			// the leader popup, as a stage's CustomizeBattleLineAttack sets it (the shipped options play the plain attack)
			var options = GameSystem.FindModule<AllOutAttackOptionModule>();
			// The leader popup is the option that raises the leaders and hides the boards and
			// hands.
			options.LockOption = true;
			options.SetOption(BattlelineAttackType.UseLeaderPopup, true);
			FillALine(module, receiver);

			// The hand is hidden during the attack and shown again after it.
			Assert.Contains(receiver.Got, msg => msg is HideMyHand);
			Assert.False(hand.IsHide());
		}

		/// <summary>
		/// Registered in Resources.Folder by BuildAttackScene and removed in Dispose.
		/// </summary>
		const string Particle = "Prefabs/CutScene/AllOutAttack/LeaderMoveParticle";

		// HandInputTest's duel scene with the layers the all-out attack plays on, the players' HUD boards, the leaders' figures
		// and the rising leader's particles (the sequence data and prefabs the asset bundles bring, not shipped).
		static void BuildAttackScene()
		{
			HandInputTest.BuildHandScene();
			var root = GameObject.Find("Root");
			foreach (var name in new[] { "CharacterLayer", "SlotLayer", "UILayers" })
				new GameObject(name, typeof(RectTransform)).transform.SetParent(root.transform);
			foreach (var name in new[] { "Front UI Layer", "Back UI Layer" })
			{
				var board = new GameObject("Board", typeof(RectTransform));
				new GameObject("Resource", typeof(RectTransform)).transform.SetParent(board.transform);
				board.AddComponent<ClientMV.UI.BattlefieldBoard>();
				// Each board sits under its own layer, and the layer sits under Root.
				board.transform.SetParent(new GameObject(name, typeof(RectTransform)).transform);
				board.transform.parent.SetParent(root.transform);
			}
			var battlefield = GameObject.Find("Battlefield");
			foreach (var name in new[] { "MyLeader", "OpponentLeader" })
			{
				// DestroyImmediate removes the old leader at once, so a lookup by name finds only
				// the replacement built below.
				UnityEngine.Object.DestroyImmediate(battlefield.transform.Find(name).gameObject);
				var leader = new GameObject(name);
				leader.transform.SetParent(battlefield.transform);
				var figure = new GameObject("Figure", typeof(RectTransform));
				figure.transform.SetParent(leader.transform);
				new GameObject("Image", typeof(RectTransform), typeof(Image)).transform.SetParent(figure.transform);
				new GameObject("Billboard").transform.SetParent(leader.transform);
				leader.AddComponent<ClientMV.DuelScene.Leader>();
			}
			var particle = new GameObject("LeaderMoveParticle");
			// Kept across scene loads; Dispose destroys it through Resources.Folder.
			UnityEngine.Object.DontDestroyOnLoad(particle);
			Resources.Folder[Particle] = particle;
			var prefab = "{\"AllyPrefabData\":{\"PrefabPath\":\"" + Particle + "\"}}";
			// Substring(1) drops the prefab string's opening brace, so its field continues the
			// bunch object opened before it. The result is
			// {"SequencePrefabDataBunches":[{"PrefabType":"LeaderMove_BackParticle","AllyPrefabData":{"PrefabPath":"…"}},{…Front…}]}.
			File.WriteAllText(SequenceData, "{\"SequencePrefabDataBunches\":[{\"PrefabType\":\"LeaderMove_BackParticle\"," + prefab.Substring(1)
				+ ",{\"PrefabType\":\"LeaderMove_FrontParticle\"," + prefab.Substring(1) + "]}");
			// The repository rereads the file just written.
			DB.AllOutAttackSequenceDataRepository.Reload();
		}

		/// <summary>
		/// This file is written by BuildAttackScene and deleted in Dispose.
		/// </summary>
		static string SequenceData => Path.Combine(IxmeZa.BundleResources.LocalPath, "Data", "AllOutAttackSequenceData.json");

		// My characters recruited on Slot1-3 (one a turn); the scene's messages since the last recruit.
		static List<int> FillALine(DuelModule module, Receiver receiver)
		{
			var attackers = new List<int>();
			foreach (var slot in new[] { SlotEnum.Slot1, SlotEnum.Slot2, SlotEnum.Slot3 })
			{
				// One recruit a turn, so each slot waits for my next main phase.
				PresentationDuel.ToMainPhase(module, PlayerNo.Player1);
				// Cleared before each recruit, so the caller sees only the messages since the last
				// one.
				receiver.Got.Clear();
				attackers.Add(module.Duel.GetPlayer(PlayerNo.Player1).GetHand().GetCardList().First().CardId);
				new DuelSceneMainModule.AddActionMessage { Action = new DuelActionRecruitCharacter(PlayerNo.Player1, attackers.Last(), slot) }.Dispatch();
				// 300 frames let the recruit's presentation and, on the third recruit, the line
				// attack's play out.
				PresentationDuel.Frames(300);
			}
			return attackers;
		}

		public void Dispose()
		{
			File.Delete(SequenceData);
			PresentationDuel.Restore();
			foreach (var path in new[] { "Prefabs/UI/Card/CARD_Hand_RT", "Prefabs/UI/Card/CARD_Detail", "Prefabs/UI/Character", Particle })
			{
				// Not every test registers every path, so only assets that are present are
				// destroyed.
				if (Resources.Folder.TryGetValue(path, out var asset))
					UnityEngine.Object.DestroyImmediate(asset);
				Resources.Folder.Remove(path);
			}
			foreach (var name in new[] { "Battlefield", "Root", "GameCamera", "Front UI Layer" })
			{
				var go = GameObject.Find(name);
				// Not every test builds all of these objects.
				if (go != null)
					UnityEngine.Object.DestroyImmediate(go);
			}
		}
	}
}
