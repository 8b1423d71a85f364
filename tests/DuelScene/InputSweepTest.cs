using System;
using System.Collections.Generic;
using System.Linq;
using ClientMV;
using ClientMV.Cutscene;
using ClientMV.Presentation;
using ClientMV.DuelScene;
using ClientMV.UI;
using ClientMV.Data;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Action;
using EvtaRel.Duel.AI;
using Melvezo;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using static ClientMV.DuelScene.Leader;
using Assert = Xunit.Assert;

namespace Tests.DuelScene
{
	// The duel scene's input (HandInputTest's scene): faults found by the input sweep.
	[Collection("Engine")]
	public class InputSweepTest : IDisposable
	{
		/// <summary>
		/// Counts each AllOutAttackEndMessage and keeps every leader speech type, in order.
		/// </summary>
		class Receiver
		{
			public int AllOutAttacks;
			public readonly List<SpeechType> Speeches = new List<SpeechType>();

			[Handler]
			void OnSpeech(LeaderNormalSpeech msg)
			{
				Speeches.Add(msg.SpeechType);
			}

			[Handler]
			void OnEnd(AllOutAttackEndMessage msg)
			{
				AllOutAttacks++;
			}
		}

		/// <summary>
		/// Unlike HandInputTest's Start, this does not clear the receiver, which records no
		/// actions.
		/// </summary>
		static DuelModule Start(string cardName, out MyPlayerHandModule hand, Receiver receiver = null)
		{
			EffectPrefabPool.Cleanup();
			// Without a receiver, a throwaway one is still registered.
			var module = PresentationDuel.Start(cardName, receiver ?? new Receiver(), null, HandInputTest.BuildHandScene, HandInputTest.SceneModules());
			hand = GameSystem.FindModule<MyPlayerHandModule>();
			PresentationDuel.ToMainPhase(module, PlayerNo.Player1);
			return module;
		}

		// A tap as the scene's UI assistants report it, then a press of a detail card button through its own UI assistant.
		static void TapThenPress(GameObject target, string filter, string button)
		{
			GameSystem.Dispatch(new MVUIMessage.AssistDown { GameObject = target, Filter = filter });
			GameSystem.Dispatch(new MVUIMessage.AssistClick { GameObject = target, Filter = filter });
			GameSystem.Dispatch(new MVUIMessage.AssistUp { GameObject = target, Filter = filter });
			PresentationDuel.Frames(60);
			var assistant = GameObject.Find("Front UI Layer").transform.Find("BattlefieldDetailCardPopup/" + button).GetComponent<MVUIAssistant>();
			assistant.OnPointerDown(new PointerEventData(null));
			assistant.OnPointerUp(new PointerEventData(null));
			// Three hundred frames let the pressed button's action play on the duel and in the
			// scene.
			PresentationDuel.Frames(300);
		}

		// The player taps a hand card and its detail card's switch button: the duel replaces the card (ReplaceCard) and
		// DiscardMyCardShot's message takes it from the hand the scene shows (it stayed there beside the card drawn for it).
		[Fact]
		public void TheSwitchButtonTakesTheReplacedCardOutOfTheShownHand()
		{
			var module = Start("SpiderManPeterParker", out var hand);
			var card = hand.GetHandCardElement(0);
			var replaced = card.GetCardID();

			// Button3 is the detail card's switch button.
			TapThenPress(card.GetComponentInChildren<CardView>().transform.Find("HitBox").gameObject, MVUIInputModule.CARDSPRITE_FILTER, "Button3");
			var duelHand = module.Duel.GetPlayer(PlayerNo.Player1).GetHand().GetCardList().Select(c => c.CardId).ToList();
			Assert.DoesNotContain(replaced, duelHand);
			// Both sides are sorted before comparing, so only the cards and their count must
			// match, not their order.
			Assert.Equal(duelHand.OrderBy(id => id), Enumerable.Range(0, hand.HandCount).Select(i => hand.GetCardID(i)).OrderBy(id => id));
		}

		// A campaign stage's duel (the game's StoryDuelModule) switched to and opened by the duel scene, started by its start
		// popup's confirm: my third character fills a line, and the line attack's options (AllOutAttackOptionModule) are those
		// of the data's "Story" rows; the attack plays to its end and takes the opponent leader's HP (the options threw for a
		// row missing from the data).
		[Fact]
		public void AFullLineAttacksInACampaignStageDuel()
		{
			var receiver = new Receiver();
			// Boots directly instead of calling Start, so the stage parameter can be built before
			// the duel opens.
			PresentationDuel.Boot("AsgardianWarrior");
			Tests.Screens.CampaignDuelTest.BuildPrefabs();
			var parameter = PresentationDuel.Parameter(DuelType.CampaignStage, "AsgardianWarrior", true);
			// A non-zero stageID also makes Open build the objective board.
			parameter.stageID = 100000;
			// (no deck played before: the popup's confirm starts the stage with the duel's own deck)
			PlayerPrefs.DeleteKey("RecentDeck");
			var module = PresentationDuel.Open(parameter, receiver, null, new AllOutAttackOptionModule());
			StageStartPopup popup = null;
			// Waits up to 600 frames. If the popup never appears, popup stays null and the next
			// line throws.
			for (var i = 0; i < 600 && (popup = UnityEngine.Object.FindObjectOfType<StageStartPopup>()) == null; i++)
				PresentationDuel.Frames(1);
			popup.transform.Find("ConfirmButton").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();

			// Each recruit starts from a fresh main phase of player 1, since ToMainPhase ends the
			// opponent's turn in between. Each uses the first card in the duel's hand.
			foreach (var slot in new[] { SlotEnum.Slot1, SlotEnum.Slot2, SlotEnum.Slot3 })
			{
				PresentationDuel.ToMainPhase(module, PlayerNo.Player1);
				var cardId = module.Duel.GetPlayer(PlayerNo.Player1).GetHand().GetCardList().First().CardId;
				new DuelSceneMainModule.AddActionMessage { Action = new DuelActionRecruitCharacter(PlayerNo.Player1, cardId, slot) }.Dispatch();
				PresentationDuel.Frames(300);
			}
			// Exactly one line attack played to its end.
			Assert.Equal(1, receiver.AllOutAttacks);
			Assert.Equal(17, module.Duel.GetPlayer(PlayerNo.Player2).HP);
		}

		// On the first turn the player drags a cost-6 character up from the hand (the hand module, started by the duel's open with its
		// ready effect on a canvas, sees it above the hand) and lets it go: the slot input finds the hand card under the
		// pointer and the leader says the player lacks shards (the slot input looked for another hand card component and threw).
		[Fact]
		public void LettingGoOfACardTooCostlyAboveTheHandMakesTheLeaderSaySo()
		{
			var receiver = new Receiver();
			Start("HelaHelaOdinsdottir", out var hand, receiver);
			var hitBox = hand.GetHandCardElement(0).GetComponentInChildren<CardView>().transform.Find("HitBox").gameObject;

			GameSystem.Dispatch(new MVUIMessage.AssistDown { GameObject = hitBox, Filter = MVUIInputModule.CARDSPRITE_FILTER });
			// The origin moves from y = 100 to y = 500 with no delta.
			GameSystem.Dispatch(new MVUIMessage.AssistBeginDrag { GameObject = hitBox, Filter = MVUIInputModule.CARDSPRITE_FILTER, Origin = new Vector2(100, 100) });
			GameSystem.Dispatch(new MVUIMessage.AssistDrag { GameObject = hitBox, Filter = MVUIInputModule.CARDSPRITE_FILTER, Origin = new Vector2(100, 500) });
			GameSystem.Dispatch(new MVUIMessage.AssistUp { GameObject = hitBox, Filter = MVUIInputModule.CARDSPRITE_FILTER });
			// No frames are stepped, so the speech must be dispatched by the time these dispatches
			// return. Exactly one is expected.
			Assert.Equal(new[] { SpeechType.InsufficientShards }, receiver.Speeches);
		}

		public void Dispose()
		{
			PresentationDuel.Restore();
			// Besides the hand scene's prefabs, this also removes the ready effect and the stage
			// prefabs that CampaignDuelTest.BuildPrefabs registers.
			foreach (var prefab in new[] { "Prefabs/UI/Card/CARD_Hand_RT", "Prefabs/UI/Card/CARD_Detail", "Prefabs/UI/Character", "Prefabs/FX/Fx_Handcard_loop", "Prefabs/UI/StageStartPopup", "Prefabs/UI/RewardSlot_V2" })
			{
				if (Resources.Folder.TryGetValue(prefab, out var asset))
					UnityEngine.Object.DestroyImmediate(asset);
				Resources.Folder.Remove(prefab);
			}
			foreach (var name in new[] { "Battlefield", "Root", "GameCamera", "Front UI Layer" })
			{
				var go = GameObject.Find(name);
				if (go != null)
					UnityEngine.Object.DestroyImmediate(go);
			}
		}
	}
}
