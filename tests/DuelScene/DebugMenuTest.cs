using System;
using System.Collections.Generic;
using ClientMV;
using ClientMV.DebugMenu;
using ClientMV.DuelScene;
using ClientMV.UI;
using ClientMV.UI.Modal;
using EvtaRel;
using Melvezo;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Assert = Xunit.Assert;

namespace Tests.DuelScene
{
	[Collection("Engine")]
	public class DebugMenuTest : IDisposable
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

		static GameObject Child(GameObject parent, string name, params Type[] components)
		{
			var go = new GameObject(name, components);
			go.transform.SetParent(parent.transform);
			return go;
		}

		// The duel scene's objects: the battlefield, Root/UILayers, the hand layer, and the debug menu's prefab (not shipped).
		static void BuildScene()
		{
			PresentationDuel.BuildBattlefield();
			var root = new GameObject("Root");
			Child(root, "UILayers", typeof(RectTransform));
			var layer = Child(root, "MyPlayerHandLayer", typeof(RectTransform), typeof(GraphicRaycaster));
			HandInputTest.ReadyEffect(layer);
			Child(layer, "RemoveRoot", typeof(RectTransform));
			// The inspector type is reached by its name in the assembly that holds
			// MyPlayerHandModule.
			Child(layer, "MyPlayerHand", typeof(RectTransform)).AddComponent(typeof(MyPlayerHandModule).Assembly.GetType("SELRINOR.UI.MyPlayerHandInspector"));
			Child(root, "MyPlayerHand", typeof(RectTransform));
			Child(root, "Front Layers", typeof(Canvas));
			Child(root, "GameCamera", typeof(Camera));
			new GameObject("GameCamera", typeof(Camera));
			// the detail card popup (inactive until opened)
			var front = new GameObject("Front UI Layer");
			var popup = Child(front, "BattlefieldDetailCardPopup", typeof(RectTransform));
			// The popup starts inactive and stays hidden until a card's detail is opened.
			popup.SetActive(false);
			Child(popup, "ContentsGroup", typeof(RectTransform), typeof(VerticalLayoutGroup));
			Child(popup, "CardGroup", typeof(RectTransform));
			for (var i = 1; i <= 3; i++)
				Child(Child(popup, "Button" + i, typeof(RectTransform), typeof(Button)), "Text", typeof(Text)).GetComponent<Text>().font = new Font { name = "Arial" };
			Child(popup, "FlowText", typeof(RectTransform), typeof(FlowText));
			popup.AddComponent<DetailCardUIAnimation>();
			popup.AddComponent<ButtonGroupUIAnimation>();
			// Each slot that BuildBattlefield lays out under SlotLayer/Slots gets a DamageText
			// child.
			foreach (Transform slot in GameObject.Find("Battlefield").transform.Find("SlotLayer/Slots"))
				Child(slot.gameObject, "DamageText", typeof(Text));
			var prefab = new GameObject("DuelDebug", typeof(RectTransform));
			Child(prefab, "OpenDebugPanel", typeof(Button));
			var main = Child(prefab, "DebugMain");
			foreach (var name in new[] { "DebugMenuPanel", "Scroll View", "CharaceterSearch", "ChangeAIMode", "ChangeIngameState", "ChangeFieldState", "ChangeIngamePlayerState" })
				Child(main, name);
			// DontDestroyOnLoad lets the prefab outlive scene loads. Dispose destroys it
			// explicitly.
			UnityEngine.Object.DontDestroyOnLoad(prefab);
			// The prefab is registered under the path the debug menu loads it from.
			Resources.Folder["Prefabs/UI/DuelDebug"] = prefab;
		}

		// The duel scene's debug menu (one of the scene's modules, as its ModuleSetup registers it): on the player's
		// main phase its character search picks a character and a player, and a tap on a free slot sends the duel the debug
		// recruit of that character on that slot. The duel is made without the dev option (Duel.IsDebugUsable is false, as
		// DuelParameterFactory makes a PvP duel), so the action's own rule refuses it and the slot stays empty.
		[Fact]
		public void TheSearchedCharacterAndATappedSlotSendTheDebugRecruitThatThisDuelRefuses()
		{
			var receiver = new Receiver();
			var module = PresentationDuel.Start("SpiderManPeterParker", receiver, null, BuildScene,
				new MyPlayerHandModule(), new DetailCardModule(), new UserSlotInputModule(), new GameDevAssistsModule(), new DebugMenuController());
			PresentationDuel.ToMainPhase(module, PlayerNo.Player1);
			// This is cleared after reaching the main phase, so the only action recorded is the
			// one the tap sends.
			receiver.Actions.Clear();
			var slot = GameSystem.FindModule<BattlefieldModule>().GetSlot(SlotEnum.Slot5);

			// The search must set the character and the player before the slot is tapped, because
			// the tap reads them.
			new DebugMenuMessage { Player = PlayerNo.Player1, InputName = "HelaHelaOdinsdottir" }.Dispatch("SetCharacterName");
			// Down, Click, Up is the order a real tap sends, each with SLOT_FILTER so the slot
			// input takes it.
			GameSystem.Dispatch(new MVUIMessage.AssistDown { GameObject = slot.gameObject, Filter = MVUIInputModule.SLOT_FILTER });
			GameSystem.Dispatch(new MVUIMessage.AssistClick { GameObject = slot.gameObject, Filter = MVUIInputModule.SLOT_FILTER });
			GameSystem.Dispatch(new MVUIMessage.AssistUp { GameObject = slot.gameObject, Filter = MVUIInputModule.SLOT_FILTER });
			PresentationDuel.Frames(300);

			// The action is serialized to JSON so that its fields can be read by their names:
			// playerNo, slotEnum, cardName.
			var action = JObject.FromObject(Assert.IsType<EvtaRel.Duel.Action.RecruitCharacterDebug>(Assert.Single(receiver.Actions).Action));
			Assert.Equal((PlayerNo.Player1, SlotEnum.Slot5, "HelaHelaOdinsdottir"),
				(action["playerNo"].ToObject<PlayerNo>(), action["slotEnum"].ToObject<SlotEnum>(), (string)action["cardName"]));
			Assert.False(module.Duel.IsDebugUsable);
			// The slot stays empty because IsDebugUsable is false and the duel refuses the
			// recruit.
			Assert.Null(module.Duel.Battlefield.GetSlot(SlotEnum.Slot5).GetCharacter());
		}

		public void Dispose()
		{
			PresentationDuel.Restore();
			if (Resources.Folder.TryGetValue("Prefabs/UI/DuelDebug", out var prefab))
				UnityEngine.Object.DestroyImmediate(prefab);
			// The key is removed even when no prefab was found, so the folder never carries it
			// into the next test.
			Resources.Folder.Remove("Prefabs/UI/DuelDebug");
			// These are the scene roots BuildScene made. Destroying them keeps GameObject.Find in
			// later tests from finding stale ones.
			foreach (var name in new[] { "Battlefield", "Root", "GameCamera", "Front UI Layer" })
			{
				var go = GameObject.Find(name);
				if (go != null)
					UnityEngine.Object.DestroyImmediate(go);
			}
		}
	}
}
