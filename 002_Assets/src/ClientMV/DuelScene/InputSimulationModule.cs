/*
 * Replays scripted input in the duel scene. Message handlers turn a hand card index, a battlefield
 * slot, a button or a screen point into screen coordinates. They then send synthetic pointer
 * events straight to the assistant component found under a raycast. Drags tween a pointer across
 * the screen, sending enter/exit and drag callbacks at each step, and finish with pointer up and
 * drop; clicks press, then release 0.1 seconds later. While a simulation runs, a stretched blocker
 * under the UILayers canvas is active. Initialize must run before any message arrives, because it
 * resolves the other modules and creates that blocker.
 */
using System.Collections.Generic;
using ClientMV.UI;
using Melvezo;
using DG.Tweening;
using IxmeZa;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static ClientMV.Data.DB;
using EvtaRel;

namespace ClientMV.DuelScene
{
	/// <summary>
	/// Drags the hand card at HandCardIndex straight upward for Duration seconds.
	/// </summary>
	public class SimulateCardSwitch : MessageBase
	{
		public int HandCardIndex;
		public float Duration;
	}

	/// <summary>
	/// Drags the hand card at HandCardIndex onto the battlefield slot TargetSlotEnum.
	/// </summary>
	public class SimulateHandToSlot : MessageBase
	{
		public int HandCardIndex;
		public SlotEnum TargetSlotEnum;
		public float Duration;
	}

	/// <summary>
	/// Drags between two battlefield slots, hit-tested with the game camera's physics raycaster.
	/// </summary>
	public class SimulateSlotToSlot : MessageBase
	{
		public SlotEnum StartSlotEnum;
		public SlotEnum EndSlotEnum;
		public float Duration;
	}

	/// <summary>
	/// Clicks the hand card at HandCardIndex.
	/// </summary>
	public class SimulateCardClick : MessageBase
	{
		public int HandCardIndex;
	}
	
	/// <summary>
	/// Clicks TargetButton using the nearest GraphicRaycaster among its parents; without one,
	/// nothing happens.
	/// </summary>
	public class SimulateButtonClick : MessageBase
	{
		public GameObject TargetButton;
	}
	
	/// <summary>
	/// ClickPosition is in screen pixels and is hit-tested against the Front Layers raycaster.
	/// </summary>
	public class SimulateClick : MessageBase
	{
		public Vector2 ClickPosition;
	}
	
	public class InputSimulationModule : Module
	{
		[SceneObject("Front Layers")] private GraphicRaycaster buttonRaycaster;
		[SceneObject("MyPlayerHandLayer")] private GraphicRaycaster handRaycaster;
		[SceneObject("GameCamera")] private PhysicsRaycaster slotRaycaster;
		[SceneObject("System/EventSystem")] private EventSystem eventSystem;
		[SceneObject("UILayers")] private Canvas uiLayers;
		
		private DuelModule duelModule;
		private MyPlayerHandModule myPlayerHandModule;
		private BattlefieldModule battlefieldModule;

		/// <summary>
		/// Assistant that most recently received OnPointerEnter from a simulated drag, so the next
		/// change can send it a matching OnPointerExit; it keeps its value between drags.
		/// </summary>
		private MVUIAssistant lastEntered;
		private GameObject inputBlockDuringSimulation;
		
		public override void OnRegistered()
		{
			base.OnRegistered();
		}

		public override void OnUnregistering()
		{
			base.OnUnregistering();
		}
		
		public void Initialize()
		{
			duelModule = GameSystem.FindModule<DuelModule>();
			myPlayerHandModule = GameSystem.FindModule<MyPlayerHandModule>();
			battlefieldModule = GameSystem.FindModule<BattlefieldModule>();

			// Guards against a second blocker when Initialize is called more than once.
			if (inputBlockDuringSimulation == null)
			{
				inputBlockDuringSimulation = new GameObject();
				inputBlockDuringSimulation.transform.parent = uiLayers.transform;
				inputBlockDuringSimulation.AddComponent<Button>();
				inputBlockDuringSimulation.AddComponent<RaycastTarget>();
				
				RectTransform blockRect = inputBlockDuringSimulation.GetComponent<RectTransform>();
				SetRectAsStretch(blockRect);
				
				// First sibling places the blocker behind the other children of UILayers.
				blockRect.SetAsFirstSibling();
				blockRect.name = "InputBlockForSimulation";
				inputBlockDuringSimulation.SetActive(false);
			}
		}

		[Handler]
		private void OnHandle(SimulateCardSwitch msg)
		{
			Vector2 beginDrag = GetCardScreenPosition(msg.HandCardIndex);
			// Offset is 100 * 3 = 300 pixels up the screen, so a card at (500, 400) is dragged to
			// (500, 100).
			Vector2 endDrag = beginDrag - Vector2.up * 100 * 3f; // hardcoded rule
			
			Ease dragEase = CutsceneDataRepository.PresentationData.CardSwitchEase;
			
			SimulateDrag(beginDrag, endDrag, msg.Duration, handRaycaster, dragEase);
		}
		
		[Handler]
		private void OnHandle(SimulateHandToSlot msg)
		{
			Vector2 beginDrag = GetCardScreenPosition(msg.HandCardIndex);
			Vector2 endDrag = GetSlotScreenPosition(msg.TargetSlotEnum);
			
			Ease dragEase = CutsceneDataRepository.PresentationData.CardToSlotEase;
			
			SimulateDrag(beginDrag, endDrag, msg.Duration, handRaycaster, dragEase);
		}
		
		[Handler]
		private void OnHandle(SimulateSlotToSlot msg)
		{
			Vector2 beginDrag = GetSlotScreenPosition(msg.StartSlotEnum);
			Vector2 endDrag = GetSlotScreenPosition(msg.EndSlotEnum);
			
			Ease dragEase = CutsceneDataRepository.PresentationData.SlotToSlotEase;
			
			SimulateDrag(beginDrag, endDrag, msg.Duration, slotRaycaster, dragEase);
		}
		
		[Handler]
		private void OnHandle(SimulateCardClick msg)
		{
			Vector2 clickPos = GetCardScreenPosition(msg.HandCardIndex);
			SimulateClick(clickPos, handRaycaster);
		}
		
		[Handler]
		private void OnHandle(SimulateButtonClick msg)
		{
			// Button position is projected through Camera.main, so the button must be visible to
			// that camera.
			Vector2 clickPos = Camera.main.WorldToScreenPoint(msg.TargetButton.transform.position);
			var raycaster = msg.TargetButton.GetComponentInParent<GraphicRaycaster>();

			if (raycaster != null)
			{
				SimulateClick(clickPos, raycaster);
			}
		}

		[Handler]
		private void OnHandle(SimulateClick msg)
		{
			SimulateClick(msg.ClickPosition, buttonRaycaster);
		}

		private void SimulateDrag(Vector2 beginDrag, Vector2 endDrag, float duration, BaseRaycaster raycaster, Ease dragEase)
		{
			// Drags need a raycaster and a HandCardAssistant under the start point, even for
			// slot-to-slot drags; otherwise the method returns without locking input.
			if (raycaster == null)
			{
				Debug.LogWarning("RayCaster is null");
				return;
			}
			
			PointerEventData dragEventData = new PointerEventData(eventSystem);
			dragEventData.position = beginDrag;
			dragEventData.pressPosition = beginDrag;
			
			var raycastResults = new List<RaycastResult>();
			raycaster.Raycast(dragEventData, raycastResults);

			if (raycastResults.Count > 0)
			{
				// Only the first raycast result is used.
				var res = raycastResults[0];
				var assistant = res.gameObject.GetComponentInParent<HandCardAssistant>();
				
				if (assistant == null)
				{
					return;
				}
				
				SetInputLock(true);
				
				assistant.OnPointerDown(dragEventData);
				assistant.OnBeginDrag(dragEventData);
				
				// Each tween step builds a fresh event at the interpolated position and raycasts
				// again to find the hovered assistant for enter/exit. It then sends OnDrag to the
				// card that started the drag.
				DOTweenEx.ToVector2(beginDrag, endDrag, duration, (Vector2 vec2) =>
				{
					PointerEventData eventData = new PointerEventData(eventSystem);
					eventData.position = vec2;
					
					var pointerRaycastResults = new List<RaycastResult>();
					raycaster.Raycast(eventData, pointerRaycastResults);

					if (pointerRaycastResults.Count > 0)
					{
						var pointerRes = pointerRaycastResults[0];
						var anotherAssistant = pointerRes.gameObject.GetComponentInParent<HandCardAssistant>();
						OnDragUpdate(anotherAssistant, eventData);
					}
					else
					{
						OnDragUpdate(null, eventData);
					}
					
					assistant.OnDrag(eventData);
				})
					.SetEase(dragEase)
					.OnComplete(() =>
					{
						PointerEventData eventData = new PointerEventData(eventSystem);
						eventData.position = endDrag;
					
						assistant.OnPointerUp(eventData);
						assistant.OnDrop(eventData);
						SetInputLock(false);
					});
			}
		}

		/// <summary>
		/// Click follows the same top-hit raycast but accepts any MVUIAssistant; the same event
		/// data is reused for press and release.
		/// </summary>
		private void SimulateClick(Vector2 clickPos, BaseRaycaster raycaster)
		{
			if (raycaster == null)
			{
				Debug.LogWarning("RayCaster is null");
				return;
			}
			
			PointerEventData clickEventData = new PointerEventData(eventSystem);
			clickEventData.position = clickPos;

			var raycastResults = new List<RaycastResult>();
			raycaster.Raycast(clickEventData, raycastResults);

			if (raycastResults.Count > 0)
			{
				var res = raycastResults[0];
				var assistant = res.gameObject.GetComponentInParent<MVUIAssistant>();
				
				if (assistant == null)
				{
					return;
				}

				SetInputLock(true);

				assistant.OnPointerDown(clickEventData);

				// DelayedCallMgr 문제가 있어서 기존 delayedcall을 사용하는 코드가 동작 안함.
				DOVirtualEx.DelayedCallFix(0.1f, () =>
				{
					assistant.OnPointerUp(clickEventData);
					SetInputLock(false);
				}, false);
			}
		}
		
		// For instance, line renderer of drag arrow may looks weird if raycast is not enough
		private void OnDragUpdate(MVUIAssistant assistant, PointerEventData eventData)
		{
			// Enter & Exit
			if (lastEntered != assistant)
			{
				if (lastEntered != null)
				{
					lastEntered.OnPointerExit(eventData);
				}
				if (assistant != null)
				{
					assistant.OnPointerEnter(eventData);
				}
				lastEntered = assistant;
			}
		}

		// 인풋 잠금 시 애니메이션 중에 클릭이나 드래그 못하도록 설정.
		private void SetInputLock(bool isLocked)
		{
			// Toggles only on a real change, so repeated lock or unlock calls are harmless.
			if (inputBlockDuringSimulation.activeSelf != isLocked)
			{
				inputBlockDuringSimulation.SetActive(isLocked);
			}
		}
		
		private Vector2 GetCardScreenPosition(int cardIndex)
		{
			// cardIndex indexes the user's hand id list, and that id selects the card object; an
			// index outside the hand throws.
			int cardId = duelModule.Duel.UserPlayer.GetHand().CardIdList[cardIndex];
			Vector3 cardWorldPos = myPlayerHandModule.GetCardObject(cardId).transform.position;
            Vector3 cardScreenPosition = Camera.main.WorldToScreenPoint(cardWorldPos);
            return cardScreenPosition;
		}
		
		private Vector2 GetSlotScreenPosition(SlotEnum slotEnum)
		{
			// Slot position is projected through Camera.main into screen pixels.
			Slot slot = battlefieldModule.GetSlot(slotEnum);
            Vector3 slotWorldPos = slot.transform.position;
            Vector3 slotScreenPosition = Camera.main.WorldToScreenPoint(slotWorldPos);
            return slotScreenPosition;
		}

		private void SetRectAsStretch(RectTransform rect)
		{
			// Anchors span the parent from (0,0) to (1,1), and position, scale and rotation are
			// reset.
			rect.anchorMax = Vector2.one;
			rect.anchorMin = Vector2.zero;
			rect.localPosition = Vector3.zero;
			rect.localScale = Vector3.one;
			rect.localRotation = Quaternion.identity;
			rect.anchoredPosition = Vector2.zero; // 스케일 비율에 따라 스냅 방지 위함.
		}
	}
}
