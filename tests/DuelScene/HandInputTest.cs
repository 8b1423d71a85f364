using System;
using System.Collections.Generic;
using ClientMV;
using ClientMV.Cutscene;
using ClientMV.DuelScene;
using ClientMV.Presentation;
using ClientMV.UI;
using ClientMV.UI.Modal;
using EvtaRel;
using Melvezo;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Assert = Xunit.Assert;

namespace Tests.DuelScene
{
	/// <summary>
	/// Tests in one xUnit collection never run in parallel, which these tests rely on because they
	/// share the engine's global state: GameSystem, Resources.Folder and the scene's named objects.
	/// </summary>
	[Collection("Engine")]
	public class HandInputTest : IDisposable
	{
		/// <summary>
		/// Registered with GameSystem by PresentationDuel.Open. It records every AddActionMessage
		/// the scene's input dispatches, in order.
		/// </summary>
		class Receiver
		{
			public readonly List<DuelSceneMainModule.AddActionMessage> Actions = new List<DuelSceneMainModule.AddActionMessage>();

			[Handler]
			void OnAction(DuelSceneMainModule.AddActionMessage msg)
			{
				Actions.Add(msg);
			}
		}

		/// <summary>
		/// A null parent leaves the object at the scene root, as the second GameCamera below is.
		/// </summary>
		static GameObject Child(GameObject parent, string name, params Type[] components)
		{
			var go = new GameObject(name, components);
			if (parent != null)
				go.transform.SetParent(parent.transform);
			return go;
		}

		/// <summary>
		/// Each name must match a non-public instance field declared on the target's own runtime
		/// type. Otherwise GetField returns null and SetValue throws.
		/// </summary>
		static void SetFields(object target, params (string, object)[] fields)
		{
			foreach (var (name, value) in fields)
				target.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
		}

		// A card prefab (not shipped): the card view with the parts CardViewImage looks up, and its hit box.
		static GameObject CardPrefab(string name, params Type[] hitBox)
		{
			var card = new GameObject(name, typeof(RectTransform));
			Child(card, "Shadow", typeof(Image));
			Child(card, "Glow", typeof(Image));
			Child(card, "Image", typeof(RawImage), typeof(UIEffect));
			Child(card, "Loading", typeof(RawImage));
			Child(card, "BackSide", typeof(Image));
			Child(card, "HitBox", hitBox);
			card.AddComponent<CardViewImage>();
			// A root object, so it can be kept across the duel scene's load. Dispose destroys it
			// explicitly.
			UnityEngine.Object.DontDestroyOnLoad(card);
			return card;
		}

		// The duel scene's objects the hand, detail card and slot input modules look up.
		internal static void BuildHandScene()
		{
			// Must come first, because the DamageText loop below looks up
			// Battlefield/SlotLayer/Slots.
			PresentationDuel.BuildBattlefield();
			var root = new GameObject("Root");
			var layer = Child(root, "MyPlayerHandLayer", typeof(RectTransform), typeof(GraphicRaycaster));
			ReadyEffect(layer);
			Child(layer, "RemoveRoot", typeof(RectTransform));
			var hand = Child(layer, "MyPlayerHand", typeof(RectTransform));
			// The inspector type is fetched by its full name from the hand module's assembly. A
			// rename there makes GetType return null and this line throw.
			hand.AddComponent(typeof(MyPlayerHandModule).Assembly.GetType("SELRINOR.UI.MyPlayerHandInspector"));
			Child(root, "MyPlayerHand", typeof(RectTransform));
			Child(root, "Front Layers", typeof(Canvas));
			Child(root, "GameCamera", typeof(Camera));
			Child(null, "GameCamera", typeof(Camera));
			var front = new GameObject("Front UI Layer");
			// the detail card popup (inactive until opened): its serialized parts are set before it wakes
			var popup = Child(front, "BattlefieldDetailCardPopup", typeof(RectTransform));
			// Components added to an inactive object do not wake until it is activated, so the
			// fields SetFields writes below are in place before then.
			popup.SetActive(false);
			Child(popup, "ContentsGroup", typeof(RectTransform), typeof(VerticalLayoutGroup));
			Child(popup, "CardGroup", typeof(RectTransform));
			var buttons = new List<GameObject>();
			// Choose presses Button1 as the use button, and InputSweepTest presses Button3 as the
			// switch button.
			for (var i = 1; i <= 3; i++)
			{
				var button = Child(popup, "Button" + i, typeof(RectTransform), typeof(Button));
				Child(button, "Text", typeof(Text)).GetComponent<Text>().font = new Font { name = "Arial" };
				button.AddComponent<MVUIAssistant>().SetEventName("DetailCard/Button" + i);
				buttons.Add(button);
			}
			var flow = Child(popup, "FlowText", typeof(RectTransform));
			SetFields(flow.AddComponent<FlowText>(), ("viewport", flow.transform), ("poolRoot", flow.transform),
				("sample", Child(flow, "Sample", typeof(RectTransform), typeof(Text)).transform));
			popup.AddComponent<DetailCardUIAnimation>();
			// The animation's targets are the three buttons in the order Button1 to Button3.
			SetFields(popup.AddComponent<ButtonGroupUIAnimation>(), ("targets", buttons));
			// the slots' recommended damage text
			foreach (Transform slot in GameObject.Find("Battlefield").transform.Find("SlotLayer/Slots"))
				Child(slot.gameObject, "DamageText", typeof(Text));
			var cutscene = Child(front, "Cutscene Layer");
			Child(cutscene, "TouchToProceedText", typeof(RectTransform), typeof(Text));
			Child(cutscene, "TouchToProceedTextBottomRightTransform", typeof(RectTransform));
			Child(cutscene, "TouchToProceedTextBottomCenterTransform", typeof(RectTransform));
			Child(cutscene, "Button_SKIP", typeof(Button));
			Child(cutscene, "Button_AutoPlay", typeof(Toggle));
			var character = new GameObject("Character", typeof(RectTransform), typeof(ClientMV.DuelScene.Character));
			UnityEngine.Object.DontDestroyOnLoad(character);
			// Dispose removes these same three paths, so a new path here needs adding there too.
			Resources.Folder["Prefabs/UI/Character"] = character;
			Resources.Folder["Prefabs/UI/Card/CARD_Hand_RT"] = CardPrefab("CARD_Hand_RT");
			// Only the detail card's hit box carries a UI assistant; the hand card's hit box has
			// none.
			Resources.Folder["Prefabs/UI/Card/CARD_Detail"] = CardPrefab("CARD_Detail", typeof(MVUIAssistant));
		}

		// The hand scene's modules (its ModuleSetups): the duel scene's opening preloads the hand.
		// The hand layer's canvas and the hand's ready effect prefab (not shipped), which the duel's open starts the hand with.
		internal static void ReadyEffect(GameObject layer)
		{
			layer.AddComponent<Canvas>();
			Resources.Folder["Prefabs/FX/Fx_Handcard_loop"] = new GameObject("Fx_Handcard_loop", typeof(ParticleSystem));
		}

		/// <summary>
		/// Fresh instances on every call, registered after the base modules on each duel scene
		/// load.
		/// </summary>
		internal static IModule[] SceneModules()
		{
			return new IModule[] { new CutsceneController(), new DetailCardModule(), new MyPlayerHandModule(), new UserSlotInputModule() };
		}

		/// <summary>
		/// Pooled effect prefabs are cleared before the duel, and the receiver is cleared only
		/// after the main phase is reached.
		/// </summary>
		static DuelModule Start(string cardName, Receiver receiver, out MyPlayerHandModule hand)
		{
			// effect prefabs pooled by the tests before (their scene objects are gone)
			EffectPrefabPool.Cleanup();
			var module = PresentationDuel.Start(cardName, receiver, null, BuildHandScene, SceneModules());
			hand = GameSystem.FindModule<MyPlayerHandModule>();
			PresentationDuel.ToMainPhase(module, PlayerNo.Player1);
			// ToMainPhase ends the other player's phases through AddActionMessage, which this
			// receiver also records. Clearing here leaves only the test's own input.
			receiver.Actions.Clear();
			return module;
		}

		// A tap as the scene's UI assistants report it to the game's MVUIInputModule (down, click, up under the object's filter).
		static void Tap(GameObject target, string filter)
		{
			GameSystem.Dispatch(new MVUIMessage.AssistDown { GameObject = target, Filter = filter });
			GameSystem.Dispatch(new MVUIMessage.AssistClick { GameObject = target, Filter = filter });
			GameSystem.Dispatch(new MVUIMessage.AssistUp { GameObject = target, Filter = filter });
			// Sixty frames let the tap play out, for example the detail card opening.
			PresentationDuel.Frames(60);
		}

		// The player's choice of a hand card and a slot: the card (its detail card opens), the use button, the slot.
		// Whether the detail card offered the use button.
		static bool Choose(HandCardElement card, ClientMV.DuelScene.Slot slot)
		{
			Tap(card.GetComponentInChildren<CardView>().transform.Find("HitBox").gameObject, MVUIInputModule.CARDSPRITE_FILTER);
			var use = GameObject.Find("Front UI Layer").transform.Find("BattlefieldDetailCardPopup/Button1").gameObject;
			// The popup must have opened for every hand card. Only Button1's own active state
			// tells whether use was offered.
			Assert.True(use.transform.parent.gameObject.activeSelf);
			// This is false when the button or any parent above it is inactive.
			var offered = use.activeInHierarchy;
			// the use button's own UI assistant (event name DetailCard/Button1), through the boot's MVUIInputModule
			var assistant = use.GetComponent<MVUIAssistant>();
			// The press and release go to the button's assistant directly, with no EventSystem.
			assistant.OnPointerDown(new PointerEventData(null));
			assistant.OnPointerUp(new PointerEventData(null));
			// The slot is tapped even when use was not offered, so the no-action test checks that
			// the slot tap alone plays nothing.
			Tap(slot.gameObject, MVUIInputModule.SLOT_FILTER);
			// Three hundred frames give the recruit time to reach the battlefield views.
			PresentationDuel.Frames(300);
			return offered;
		}

		// On the player's main phase they tap a hand character, the use button its detail card offers, then a free slot of
		// theirs: the scene's input becomes the recruit action, and on the frames after it the battlefield shows the
		// character on that slot.
		[Fact]
		public void TappingAHandCharacterUseAndAFreeSlotRecruitsIt()
		{
			var receiver = new Receiver();
			var module = Start("SpiderManPeterParker", receiver, out var hand);
			var card = hand.GetHandCardElement(0);
			var slot = GameSystem.FindModule<BattlefieldModule>().GetSlot(SlotEnum.Slot5);

			Assert.True(Choose(card, slot));
			// Exactly one action is expected, because Start cleared the phase-ending actions.
			var action = Assert.IsType<EvtaRel.Duel.Action.DuelActionRecruitCharacter>(Assert.Single(receiver.Actions).Action);
			Assert.Equal((card.GetCardID(), SlotEnum.Slot5), (action.cardId, action.slotEnum));
			// The duel's model holds the character, and the next line checks that the scene's slot
			// view shows it too.
			Assert.Equal(card.GetCardID(), module.Duel.Battlefield.GetSlot(SlotEnum.Slot5).GetCharacter().CardId);
			Assert.Equal(card.GetCardID(), slot.Character.Card.CardId);
		}

		// At the start of the player's main phase the hand greys the cards the player cannot play yet (a cost-6 character
		// on the first turn): its detail card offers no use button, and choosing it and a free slot anyway adds no action.
		[Fact]
		public void AHandCharacterThePlayerCannotPayForAddsNoAction()
		{
			var receiver = new Receiver();
			Start("HelaHelaOdinsdottir", receiver, out var hand);
			var slot = GameSystem.FindModule<BattlefieldModule>().GetSlot(SlotEnum.Slot5);

			Assert.False(Choose(hand.GetHandCardElement(0), slot));
			Assert.Empty(receiver.Actions);
			// The slot view stays empty, as well as no action being added.
			Assert.Null(slot.Character);
		}

		// On the player's main phase they drag a hand character onto a free slot of theirs and let go there: the slot under
		// the pointer (UserSlotInputModule.FindSlotAtMousePoint, a ray from the game camera at the slots' colliders, placed
		// apart as the scene has them) takes the recruit action. The rays hit nothing and a dragged card played nothing.
		[Fact]
		public void DraggingAHandCharacterOntoAFreeSlotRecruitsIt()
		{
			var receiver = new Receiver();
			Start("SpiderManPeterParker", receiver, out var hand);
			var slots = GameObject.Find("Battlefield").transform.Find("SlotLayer/Slots");
			for (var i = 0; i < slots.childCount; i++)
			{
				// Slot i sits at x = 2i - 8 and z = 10, so slot 0 is at -8 and slot 4 is at 0. The
				// 1.5-wide boxes leave a 0.5 gap between neighbours, so a ray hits at most one
				// slot.
				slots.GetChild(i).position = new Vector3(i * 2 - 8, 0, 10);
				slots.GetChild(i).gameObject.AddComponent<BoxCollider>().size = new Vector3(1.5f, 1.5f, 0.1f);
			}
			var card = hand.GetHandCardElement(0);
			var hitBox = card.GetComponentInChildren<CardView>().transform.Find("HitBox").gameObject;
			var slot = GameSystem.FindModule<BattlefieldModule>().GetSlot(SlotEnum.Slot5);
			// The drag ends on the slot's screen point as seen through the GameCamera.
			Vector2 from = new Vector2(960, 100), to = GameObject.Find("GameCamera").GetComponent<Camera>().WorldToScreenPoint(slot.transform.position);

			GameSystem.Dispatch(new MVUIMessage.AssistDown { GameObject = hitBox, Filter = MVUIInputModule.CARDSPRITE_FILTER });
			GameSystem.Dispatch(new MVUIMessage.AssistBeginDrag { GameObject = hitBox, Filter = MVUIInputModule.CARDSPRITE_FILTER, Origin = from });
			// Delta is to - from, so origin plus delta lands the pointer on the slot.
			GameSystem.Dispatch(new MVUIMessage.AssistDrag { GameObject = hitBox, Filter = MVUIInputModule.CARDSPRITE_FILTER, Origin = from, Delta = to - from });
			GameSystem.Dispatch(new MVUIMessage.AssistUp { GameObject = hitBox, Filter = MVUIInputModule.CARDSPRITE_FILTER });
			PresentationDuel.Frames(300);

			var action = Assert.IsType<EvtaRel.Duel.Action.DuelActionRecruitCharacter>(Assert.Single(receiver.Actions).Action);
			Assert.Equal((card.GetCardID(), SlotEnum.Slot5), (action.cardId, action.slotEnum));
		}

		/// <summary>
		/// Restore runs first, then the prefabs and named scene roots this class created are
		/// destroyed.
		/// </summary>
		public void Dispose()
		{
			PresentationDuel.Restore();
			foreach (var prefab in new[] { "Prefabs/UI/Card/CARD_Hand_RT", "Prefabs/UI/Card/CARD_Detail", "Prefabs/UI/Character" })
			{
				// The prefabs were kept across scene loads, so they must be destroyed explicitly.
				// The path is removed whether or not it was present.
				if (Resources.Folder.TryGetValue(prefab, out var asset))
					UnityEngine.Object.DestroyImmediate(asset);
				Resources.Folder.Remove(prefab);
			}
			// GameObject.Find returns only active objects and only one per name.
			foreach (var name in new[] { "Battlefield", "Root", "GameCamera", "Front UI Layer" })
			{
				var go = GameObject.Find(name);
				if (go != null)
					UnityEngine.Object.DestroyImmediate(go);
			}
		}
	}
}
