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

		// The game's data with the presentation data the asset bundles bring (not shipped): the default card presentation
		// and the default combat presentations, as small files.
		static string PresentationData()
		{
			var root = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DuelPresentationData");
			var data = Path.Combine(root, "Data");
			Directory.CreateDirectory(Path.Combine(data, "Presentation", "Combat"));
			foreach (var file in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data")))
				File.Copy(file, Path.Combine(data, Path.GetFileName(file)), true);
			File.WriteAllText(Path.Combine(data, "DefaultCardPresentationData.json"),
				"{\"Name\":\"Default\",\"Common\":{\"Appear\":{\"Duration\":0.5},\"Hit\":{}}}");
			File.WriteAllText(Path.Combine(data, "CombatPresentationData.json"), "[\"DefaultCharacter\",\"DefaultLeader\"]");
			foreach (var name in new[] { "DefaultCharacter", "DefaultLeader" })
				File.WriteAllText(Path.Combine(data, "Presentation", "Combat", name + ".json"),
					"{\"FunctionName\":\"Default\",\"Duration\":0.5,\"Timing\":{},\"Easing\":{},\"Prefab\":{},\"Discription\":{}}");
			return root;
		}

		static DuelModule StartDuel(string cardName, Receiver receiver)
		{
			GameSystem.Cleanup();
			Host.Program.Boot(null);
			Scheduler.Clear();
			BundleResources.LocalPath = PresentationData();
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
			GameSystem.Config.SetBool("UseBattleConfig", true);
			var deck = Enumerable.Repeat(new CardInfo(cardName, 1), 12).ToList();
			var parameter = new DuelParameter(DuelType.PVE, PlayerNo.Player1,
				new[] { new Leader("PlayerMale01", 20, false), new Leader("PlayerFemale01", 20, false) },
				new[] { 20, 20 }, new[] { 20, 20 }, new[] { 1, 1 },
				new[] { new DeckInfo("Mine", "PlayerMale01", deck), new DeckInfo("AI", "PlayerFemale01", deck.ToList()) },
				new[] { AIMode.Default, AIMode.Default }, new[] { new AIScore(), new AIScore() },
				0, new[] { 3, 3 }, 0, new List<int> { 60 }, false);
			// the build config's server kind (Resources/BuildConfig is not shipped)
			GameSystem.Config.Set("FeatureMatrix", "Release");
			var module = DuelFactory.CreateDuelModules(DuelType.PVE).OfType<DuelModule>().Single();
			GameSystem.RegisterModule(module);
			var main = new DuelSceneMainModule();
			GameSystem.RegisterModule(main);
			GameSystem.RegisterModule(new BattlefieldModule());
			GameSystem.RegisterModule(new CombatShotFactory());
			GameSystem.RegisterModule(new PresentationShotFactory());
			GameSystem.RegisterModule(new TriggerShotFactory());
			GameSystem.RegisterModule(new PresentationInterpreter());
			GameSystem.RegisterObject(receiver);
			module.CreateDuel(parameter);
			main.StartDuel(PlayerNo.Player1, null);
			module.StartDuel();
			return module;
		}

		// Ends phases as the player's input does until it is my main phase, and lets the shots queued so far play.
		static void ToMyMainPhase(DuelModule module, Receiver receiver)
		{
			var duel = module.Duel;
			for (var i = 0; i < 20 && !(duel.Phase == Phase.MainPhase && duel.TurnSide == duel.MyPlayerNo); i++)
				new DuelSceneMainModule.AddActionMessage { Action = duel.CreateEndPhaseAction() }.Dispatch();
			Frames(300);
			receiver.Got.Clear();
		}

		static void Frames(int count)
		{
			for (var i = 0; i < count; i++)
				EngineLoop.Step();
		}

		// A recruit the player plays becomes the recruit shot (PresentationShotFactory): on the frames after it, the scene's
		// handlers get the character put on the slot with the HP the duel gave it.
		[Fact]
		public void RecruitPlaysAsTheRecruitShotOnTheFrameLoop()
		{
			var receiver = new Receiver();
			var module = StartDuel("SpiderManPeterParker", receiver);
			ToMyMainPhase(module, receiver);
			var card = module.Duel.GetPlayer(PlayerNo.Player1).GetHand().GetCardList().First().CardId;
			var slot = module.GetValidatedSlotList(PlayerNo.Player1, card).First().SlotEnum;

			new DuelSceneMainModule.AddActionMessage { Action = new DuelActionRecruitCharacter(PlayerNo.Player1, card, slot) }.Dispatch();
			Assert.Empty(receiver.Got.OfType<RecruitCharacterMessage>());
			Frames(300);
			var recruit = Assert.Single(receiver.Got.OfType<RecruitCharacterMessage>());
			Assert.Equal(slot, recruit.SlotEnum);
			Assert.Equal(card, recruit.CardToRecruit.CardId);
			var hp = Assert.Single(receiver.Got.OfType<SetCharacterHpMessage>());
			Assert.Equal(module.FindCharacter(card).GetHp(), hp.Hp);
		}

		// An event card's trigger (ThorJaneFoster: 1 damage to the opponent leader) goes through TriggerShotFactory: with no
		// trigger presentation for the card, its executions' shots play, and the scene gets the leader's new HP.
		[Fact]
		public void EventCardTriggerPlaysTheLeaderDamageOnTheFrameLoop()
		{
			var receiver = new Receiver();
			var module = StartDuel("ThorJaneFoster", receiver);
			ToMyMainPhase(module, receiver);
			var card = module.Duel.GetPlayer(PlayerNo.Player1).GetHand().GetCardList().First().CardId;

			new DuelSceneMainModule.AddActionMessage { Action = new DuelActionUseActionCard(PlayerNo.Player1, card, null) }.Dispatch();
			Frames(300);
			var hp = Assert.Single(receiver.Got.OfType<SetLeaderHpMessage>());
			Assert.Equal(PlayerNo.Player2, hp.Player);
			Assert.Equal(19, hp.Hp);
		}

		// the game's data again for the tests after these
		public void Dispose()
		{
			GameSystem.Cleanup();
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
		}
	}
}
