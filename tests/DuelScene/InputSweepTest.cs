using System;
using System.Collections.Generic;
using System.Linq;
using ClientMV;
using ClientMV.Cutscene;
using ClientMV.Presentation;
using ClientMV.DuelScene;
using ClientMV.UI;
using EvtaRel;
using Melvezo;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Assert = Xunit.Assert;

namespace Tests.DuelScene
{
	// The duel scene's input (HandInputTest's scene): faults found by the input sweep.
	[Collection("Engine")]
	public class InputSweepTest : IDisposable
	{
		class Receiver
		{
		}

		static DuelModule Start(string cardName, out MyPlayerHandModule hand)
		{
			EffectPrefabPool.Cleanup();
			var module = PresentationDuel.Start(cardName, new Receiver(), null, HandInputTest.BuildHandScene);
			GameSystem.RegisterModule(new CutsceneController());
			GameSystem.RegisterModule(new DetailCardModule());
			hand = new MyPlayerHandModule();
			GameSystem.RegisterModule(hand);
			hand.Preload(new List<KeyValuePair<string, int>>());
			GameSystem.RegisterModule(new UserSlotInputModule());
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

			TapThenPress(card.GetComponentInChildren<CardView>().transform.Find("HitBox").gameObject, MVUIInputModule.CARDSPRITE_FILTER, "Button3");
			var duelHand = module.Duel.GetPlayer(PlayerNo.Player1).GetHand().GetCardList().Select(c => c.CardId).ToList();
			Assert.DoesNotContain(replaced, duelHand);
			Assert.Equal(duelHand.OrderBy(id => id), Enumerable.Range(0, hand.HandCount).Select(i => hand.GetCardID(i)).OrderBy(id => id));
		}

		public void Dispose()
		{
			PresentationDuel.Restore();
			foreach (var prefab in new[] { "Prefabs/UI/Card/CARD_Hand_RT", "Prefabs/UI/Card/CARD_Detail", "Prefabs/UI/Character" })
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
