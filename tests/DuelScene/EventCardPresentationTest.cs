using System;
using System.Collections.Generic;
using System.Linq;
using ClientMV;
using ClientMV.Cutscene;
using ClientMV.DuelScene;
using ClientMV.Presentation;
using ClientMV.UI;
using EvtaRel;
using EvtaRel.Duel.Action;
using Melvezo;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using Xunit;
using Assert = Xunit.Assert;

namespace Tests.DuelScene
{
	[Collection("Engine")]
	public class EventCardPresentationTest : IDisposable
	{
		class Receiver
		{
			public readonly List<DuelSceneMainModule.AddActionMessage> Actions = new List<DuelSceneMainModule.AddActionMessage>();

			[Handler]
			void OnAction(DuelSceneMainModule.AddActionMessage msg)
			{
				Actions.Add(msg);
			}
		}

		// the card destroy effect's prefab (not shipped): counts its instances
		class DestroyEffect : MonoBehaviour
		{
			/// <summary>
			/// The count is static and grows over the whole run, so the test compares against its
			/// own baseline.
			/// </summary>
			public static int Made;

			void Awake()
			{
				Made++;
			}
		}

		static void Tap(GameObject target, string filter)
		{
			GameSystem.Dispatch(new MVUIMessage.AssistDown { GameObject = target, Filter = filter });
			GameSystem.Dispatch(new MVUIMessage.AssistClick { GameObject = target, Filter = filter });
			GameSystem.Dispatch(new MVUIMessage.AssistUp { GameObject = target, Filter = filter });
			// Sixty frames after each tap let the input's presentation play before the next tap.
			PresentationDuel.Frames(60);
		}

		// The player taps ThorJaneFoster (an event card: damage to the opponent leader) in the hand, its detail card's use
		// button and a slot (the rules take any slot for a leader target): the use action plays, the opponent leader loses
		// the HP, and on the frames after it the hand plays the card's destroy effect and shows the card gone
		// (UseActionCardShot's PlayDisappearCard and DiscardMyCardMessage).
		[Fact]
		public void TappingAnEventCardUseAndASlotPlaysItAndDestroysItInTheHand()
		{
			var receiver = new Receiver();
			// Clearing the pool makes the destroy effect come from this test's prefab, not from a
			// pooled copy left by another test.
			EffectPrefabPool.Cleanup();
			var module = PresentationDuel.Start("ThorJaneFoster", receiver, null, HandInputTest.BuildHandScene, HandInputTest.SceneModules());
			var destroyEffect = new GameObject("Fx_Duel_CardDestroy", typeof(RectTransform), typeof(PlayableDirector), typeof(DestroyEffect));
			// An empty timeline gives the director something to play.
			destroyEffect.GetComponent<PlayableDirector>().playableAsset = ScriptableObject.CreateInstance<TimelineAsset>();
			UnityEngine.Object.DontDestroyOnLoad(destroyEffect);
			Resources.Folder["Prefabs/FX/Fx_Duel_CardDestroy"] = destroyEffect;
			var hand = GameSystem.FindModule<MyPlayerHandModule>();
			PresentationDuel.ToMainPhase(module, PlayerNo.Player1);
			receiver.Actions.Clear();
			// This is the baseline for the one new instance expected below.
			var made = DestroyEffect.Made;
			var card = hand.GetHandCardElement(0);

			Tap(card.GetComponentInChildren<CardView>().transform.Find("HitBox").gameObject, MVUIInputModule.CARDSPRITE_FILTER);
			var use = GameObject.Find("Front UI Layer").transform.Find("BattlefieldDetailCardPopup/Button1").gameObject.GetComponent<MVUIAssistant>();
			// A press on the use button, down then up.
			use.OnPointerDown(new PointerEventData(null));
			use.OnPointerUp(new PointerEventData(null));
			Tap(GameSystem.FindModule<BattlefieldModule>().GetSlot(SlotEnum.Slot1).gameObject, MVUIInputModule.SLOT_FILTER);
			PresentationDuel.Frames(300);
			Assert.Equal(card.GetCardID(), Assert.IsType<DuelActionUseActionCard>(Assert.Single(receiver.Actions).Action).cardId);
			// The opponent leader is left with 19 HP after the card's 1 damage.
			Assert.Equal(19, module.Duel.GetPlayer(PlayerNo.Player2).HP);
			Assert.Equal(module.Duel.GetPlayer(PlayerNo.Player1).GetHand().CardIdList.Count, hand.HandCount); // (the spent main phase ends, and the turn's draw comes)
			Assert.Null(hand.GetCard(card.GetCardID()));
			// Exactly one destroy effect is made for the used card.
			Assert.Equal(made + 1, DestroyEffect.Made);
		}

		public void Dispose()
		{
			PresentationDuel.Restore();
			foreach (var prefab in new[] { "Prefabs/FX/Fx_Duel_CardDestroy", "Prefabs/UI/Card/CARD_Hand_RT", "Prefabs/UI/Card/CARD_Detail", "Prefabs/UI/Character" })
			{
				// The asset is destroyed before its key is removed, so no prefab outlives the
				// test.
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
