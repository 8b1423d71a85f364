using System;
using System.Collections.Generic;
using System.Linq;
using ClientMV;
using ClientMV.DuelScene;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel.Action;
using Melvezo;
using UnityEngine;
using Xunit;
using Assert = Xunit.Assert;

namespace Tests.DuelScene
{
	[Collection("Engine")]
	public class AllOutAttackPresentationTest : IDisposable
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

		// My third character fills a line (one recruit a turn): at the battle-line phase the rules record an AllOutAttack,
		// PresentationShotFactory makes its AllOutAttackShot, whose options (AllOutAttackOptionModule, from
		// Data/BattlelineAttackOptionData) pick the leader's speech, and on the frames after it the scene gets the attack's
		// start, each attacker's melee attack and hit on the opponent leader with the leader's new HP, and its end.
		[Fact]
		public void AFullLinePlaysTheAllOutAttackShotOnTheFrameLoop()
		{
			var receiver = new Receiver();
			var module = PresentationDuel.Start("AsgardianWarrior", receiver, null, PresentationDuel.BuildBattlefield);
			GameSystem.RegisterModule(new AllOutAttackOptionModule());
			var attackers = FillALine(module, receiver);

			var attack = receiver.Got.SkipWhile(msg => !(msg is AllOutAttackInitializeMessage)).TakeWhile(msg => !(msg is AllOutAttackEndMessage)).ToList();
			Assert.NotEmpty(attack);
			Assert.Single(receiver.Got.OfType<AllOutAttackEndMessage>());
			Assert.Contains(attack, msg => msg is ClientMV.DuelScene.Leader.LeaderNormalSpeech);
			Assert.Equal(attackers, attack.OfType<CharacterMeleeAttackMessage>().Select(msg => msg.CardID));
			Assert.Equal(3, attack.OfType<BattlelineAttackHitMessage>().Count());
			Assert.Equal(new[] { 19, 18, 17 }, attack.OfType<SetLeaderHpMessage>().Where(hp => hp.Player == PlayerNo.Player2).Select(hp => hp.Hp));
			Assert.Equal(17, module.Duel.GetPlayer(PlayerNo.Player2).HP);
		}

		// The line attacks again each of my turns; the attack that takes the opponent leader's last HP is the finishing one:
		// its last hit plays the finish sequence (perfect: my leader's HP is full) instead of the smash, and the duel ends.
		[Fact]
		public void TheAttackThatDefeatsTheOpponentLeaderPlaysTheFinish()
		{
			var receiver = new Receiver();
			var module = PresentationDuel.Start("AsgardianWarrior", receiver, null, PresentationDuel.BuildBattlefield);
			GameSystem.RegisterModule(new AllOutAttackOptionModule());
			FillALine(module, receiver);
			var opponent = module.Duel.GetPlayer(PlayerNo.Player2);
			for (var turn = 0; turn < 10 && opponent.HP > 3; turn++)
			{
				PresentationDuel.ToMainPhase(module, PlayerNo.Player2);
				PresentationDuel.ToMainPhase(module, PlayerNo.Player1);
			}
			receiver.Got.Clear();

			PresentationDuel.ToMainPhase(module, PlayerNo.Player2);
			Assert.True(Assert.Single(receiver.Got.OfType<AllOutAttackPlayFinishSequenceMessage>()).IsPerfect);
			Assert.Empty(receiver.Got.OfType<AllOutAttackPlaySmashSequenceMessage>());
			Assert.True(module.Duel.IsDuelEnd);
			Assert.Equal(PlayerNo.Player1, module.Duel.Winner);
		}

		// My characters recruited on Slot1-3 (one a turn); the scene's messages since the last recruit.
		static List<int> FillALine(DuelModule module, Receiver receiver)
		{
			var attackers = new List<int>();
			foreach (var slot in new[] { SlotEnum.Slot1, SlotEnum.Slot2, SlotEnum.Slot3 })
			{
				PresentationDuel.ToMainPhase(module, PlayerNo.Player1);
				receiver.Got.Clear();
				attackers.Add(module.Duel.GetPlayer(PlayerNo.Player1).GetHand().GetCardList().First().CardId);
				new DuelSceneMainModule.AddActionMessage { Action = new DuelActionRecruitCharacter(PlayerNo.Player1, attackers.Last(), slot) }.Dispatch();
				PresentationDuel.Frames(300);
			}
			return attackers;
		}

		public void Dispose()
		{
			PresentationDuel.Restore();
			var battlefield = GameObject.Find("Battlefield");
			if (battlefield != null)
				UnityEngine.Object.DestroyImmediate(battlefield);
		}
	}
}
