using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ClientMV;
using ClientMV.Data;
using ClientMV.DuelScene;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Action;
using EvtaRel.Duel.AI;
using IxmeZa;
using Melvezo;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Assert = Xunit.Assert;
using Leader = EvtaRel.Duel.Leader;

namespace Tests.DuelScene
{
	/// <summary>
	/// The "Engine" collection keeps xUnit from running these tests in parallel with the others
	/// that share GameSystem, the scheduler and the frame loop.
	/// </summary>
	[Collection("Engine")]
	public class AttackPresentationTest : IDisposable
	{
		class Receiver
		{
			public readonly List<PresentationMessageBase> Got = new List<PresentationMessageBase>();

			/// <summary>
			/// This takes every PresentationMessageBase that reaches the receiver, so the tests
			/// pick the kinds they check with OfType afterwards.
			/// </summary>
			[Handler]
			void OnShown(PresentationMessageBase msg)
			{
				Got.Add(msg);
			}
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
			var module = PresentationDuel.Start("SpiderManPeterParker", receiver, null, PresentationDuel.BuildBattlefield);
			var (attacker, defender) = MyCharacterNextToAnEnemy(module, receiver);

			Play(new DuelActionMoveCharacter(PlayerNo.Player1, SlotEnum.Slot5, SlotEnum.Slot4));
			// The dispatch alone shows nothing, because the shot only plays as frames pass.
			Assert.Empty(receiver.Got.OfType<CharacterMeleeAttackMessage>());
			PresentationDuel.Frames(300);
			var attack = Assert.Single(receiver.Got.OfType<CharacterMeleeAttackMessage>());
			Assert.Equal((attacker, (int)SlotEnum.Slot4), (attack.CardID, attack.TargetSlotEnum));
			Assert.Contains(receiver.Got.OfType<HitCharacterMessage>(), hit => hit.SlotEnum == SlotEnum.Slot4);
			// The HP is compared with what the duel holds after the attack, so the check does not
			// depend on the cards' numbers.
			Assert.Contains(receiver.Got.OfType<SetCharacterHpMessage>(), hp => hp.CardID == defender && hp.Hp == module.FindCharacter(defender).GetHp());
		}

		// The attacker's card presentation names its combat presentation, whose function picks the shot: a ranged one
		// (RangeDefault) fires at the defender instead of the melee advance.
		[Fact]
		public void TheAttackersCombatPresentationChoosesTheShot()
		{
			var receiver = new Receiver();
			// The third argument names the combat presentation. With "WebShot" a range shot is
			// expected, and with null (as above) a melee one.
			var module = PresentationDuel.Start("SpiderManPeterParker", receiver, "WebShot", PresentationDuel.BuildBattlefield);
			var (attacker, _) = MyCharacterNextToAnEnemy(module, receiver);

			Play(new DuelActionMoveCharacter(PlayerNo.Player1, SlotEnum.Slot5, SlotEnum.Slot4));
			PresentationDuel.Frames(300);
			Assert.Equal(attacker, Assert.Single(receiver.Got.OfType<CharacterRangeAttackMessage>()).CardID);
			Assert.Empty(receiver.Got.OfType<CharacterMeleeAttackMessage>());
			Assert.Contains(receiver.Got.OfType<HitCharacterMessage>(), hit => hit.SlotEnum == SlotEnum.Slot4);
		}

		// My character on Slot5 and the opponent's on Slot4, my main phase again, the shots so far played.
		static (int, int) MyCharacterNextToAnEnemy(DuelModule module, Receiver receiver)
		{
			var duel = module.Duel;
			PresentationDuel.ToMainPhase(module, PlayerNo.Player1);
			var attacker = duel.GetPlayer(PlayerNo.Player1).GetHand().GetCardList().First().CardId;
			Play(new DuelActionRecruitCharacter(PlayerNo.Player1, attacker, SlotEnum.Slot5));
			PresentationDuel.ToMainPhase(module, PlayerNo.Player2);
			var defender = duel.GetPlayer(PlayerNo.Player2).GetHand().GetCardList().First().CardId;
			Play(new DuelActionRecruitCharacter(PlayerNo.Player2, defender, SlotEnum.Slot4));
			PresentationDuel.ToMainPhase(module, PlayerNo.Player1);
			// This is cleared after the setup so the recruits' own messages don't count against
			// the Single and Empty asserts.
			receiver.Got.Clear();
			return (attacker, defender);
		}

		public void Dispose()
		{
			PresentationDuel.Restore();
			// Each test builds its own Battlefield, so the leftover one is destroyed here and the
			// next test's GameObject.Find gets its own.
			var battlefield = GameObject.Find("Battlefield");
			if (battlefield != null)
				UnityEngine.Object.DestroyImmediate(battlefield);
		}
	}
}
