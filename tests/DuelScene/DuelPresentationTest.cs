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
using UnityEngine.StandIn;
using Xunit;
using Assert = Xunit.Assert;
using Leader = EvtaRel.Duel.Leader;

namespace Tests.DuelScene
{
	[Collection("Engine")]
	public class DuelPresentationTest : IDisposable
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

		// A recruit the player plays becomes the recruit shot (PresentationShotFactory): on the frames after it, the scene's
		// handlers get the character put on the slot with the HP the duel gave it.
		[Fact]
		public void RecruitPlaysAsTheRecruitShotOnTheFrameLoop()
		{
			var receiver = new Receiver();
			var module = PresentationDuel.Start("SpiderManPeterParker", receiver);
			PresentationDuel.ToMainPhase(module, PlayerNo.Player1);
			// This is cleared after the main phase is reached, so only the recruit's messages are
			// counted.
			receiver.Got.Clear();
			var card = module.Duel.GetPlayer(PlayerNo.Player1).GetHand().GetCardList().First().CardId;
			// The first slot the module validates for this card, so the recruit is legal.
			var slot = module.GetValidatedSlotList(PlayerNo.Player1, card).First().SlotEnum;

			new DuelSceneMainModule.AddActionMessage { Action = new DuelActionRecruitCharacter(PlayerNo.Player1, card, slot) }.Dispatch();
			// Nothing arrives until the frame loop plays the shot.
			Assert.Empty(receiver.Got.OfType<RecruitCharacterMessage>());
			PresentationDuel.Frames(300);
			var recruit = Assert.Single(receiver.Got.OfType<RecruitCharacterMessage>());
			Assert.Equal(slot, recruit.SlotEnum);
			Assert.Equal(card, recruit.CardToRecruit.CardId);
			// Exactly one HP message is expected: the one for the recruited character.
			var hp = Assert.Single(receiver.Got.OfType<SetCharacterHpMessage>());
			Assert.Equal(module.FindCharacter(card).GetHp(), hp.Hp);
		}

		// An event card's trigger (ThorJaneFoster: 1 damage to the opponent leader) goes through TriggerShotFactory: with no
		// trigger presentation for the card, its executions' shots play, and the scene gets the leader's new HP.
		[Fact]
		public void EventCardTriggerPlaysTheLeaderDamageOnTheFrameLoop()
		{
			var receiver = new Receiver();
			var module = PresentationDuel.Start("ThorJaneFoster", receiver);
			PresentationDuel.ToMainPhase(module, PlayerNo.Player1);
			receiver.Got.Clear();
			var card = module.Duel.GetPlayer(PlayerNo.Player1).GetHand().GetCardList().First().CardId;

			new DuelSceneMainModule.AddActionMessage { Action = new DuelActionUseActionCard(PlayerNo.Player1, card, null) }.Dispatch();
			PresentationDuel.Frames(300);
			var hp = Assert.Single(receiver.Got.OfType<SetLeaderHpMessage>());
			Assert.Equal(PlayerNo.Player2, hp.Player);
			// 19 is the opponent leader's HP after the trigger's 1 damage.
			Assert.Equal(19, hp.Hp);
		}

		// the game's data again for the tests after these
		public void Dispose()
		{
			PresentationDuel.Restore();
		}
	}
}
