/*
 * Drives card drag-and-drop between the binder and the deck panels of the deck editor, and passes
 * non-card drags in the binder to its scroll view. Awake attaches runtime EventTrigger entries to
 * the binder viewport, the binder area and the deck area, and routes them all to the handlers
 * below. A begin-drag handler picks a slot, blocks it from being picked again and shows a floating
 * copy of the card. OnDrag moves that copy and updates the hint text. The drop handlers dispatch
 * AddToDeck or RemoveFromDeck, and OnEndDrag restores the slot and clears the glows. The drag
 * state lives in selectedSlot, selectedGroup and currentArea, which DragCancel resets.
 */
using ClientMV.Data;
using ClientMV.DeckEditor;
using ClientMV.Localization;
using ClientMV.Sound;
using Melvezo;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using EvtaRel.Data;
using DG.Tweening;


namespace ClientMV.UI.DeckEditor
{
    public class DeckEditorUI : MVUIPartBehaviour
    {
        [SceneObject("./DeckContainer")]
        private DeckContainer deckContainer;

        [SceneObject("./BinderContainer")]
        private GameObject binderDragArea;

        /// <summary>
        /// Same object as deckContainer, held as a GameObject so triggers can be added to it and so
        /// it can be compared with selectedGroup.
        /// </summary>
        [SceneObject("./DeckContainer")]
        private GameObject deckDragArea;

        [SceneObject("./BinderContainer/ScrollRect")]
        private MVScrollRect binderScrollRect;

        [SceneObject("./BinderContainer/ScrollRect/Viewport")]
        private GameObject binderViewport;

        [SceneObject("./BinderContainer/FocusAreaGlow")]
        private CanvasGroup binderAreaEffect;

        [SceneObject("./DeckContainer/FocusAreaGlow")]
        private CanvasGroup deckAreaEffect;

        [SceneObject("./DragObject")]
        private DragObject dragObject;

        [SceneObject("./SelectedCardView/DragDescriptionText")]
        private Text dragDescriptionText;

        /// <summary>
        /// True between any begin-drag and end-drag, whether a card or the scroll view is being
        /// dragged; the pointer-enter handlers light an area only while it is set.
        /// </summary>
        private bool isDrag = false;
        /// <summary>
        /// Set when a binder drag is treated as scrolling, so OnDrag forwards events to
        /// binderScrollRect instead of moving a card.
        /// </summary>
        private bool isScroll = false;
        /// <summary>
        /// Slot whose card is being dragged; while it is null, both drop handlers return at once.
        /// </summary>
        private DeckEditorCardSlot selectedSlot = null;
        /// <summary>
        /// Drag area the card came from; OnDrop_Binder acts only when this is deckDragArea.
        /// </summary>
        private GameObject selectedGroup = null;
        /// <summary>
        /// Last CanvasGroup passed to PlayAreaEffect, whether it was fading in or out; OnDrag reads
        /// it to tell whether the pointer is over the deck.
        /// </summary>
        private CanvasGroup currentArea = null;
        /// <summary>
        /// Parent canvas, found in Awake; OnDrag uses its planeDistance as the depth of the
        /// floating card.
        /// </summary>
        private Canvas canvas = null;
        protected override void Awake()
        {
            base.Awake();
            canvas = GetComponentInParent<Canvas>();
            InitDeckEditorTrigger();
            InitDeckTrigger();
        }

        /// <summary>
        /// Switching binders drops any card drag in progress, which hides the floating card and
        /// clears the selection.
        /// </summary>
        [Handler]
        private void Handler(DeckEditorSceneModule.ChangeBinder msg)
        {
            DragCancel();
        }
        /// <summary>
        /// Resets the card-drag state and kills any tween pooled under this component's hash code;
        /// isDrag, isScroll and the slot's Dragable flag are left for OnEndDrag.
        /// </summary>
        private void DragCancel()
        {
            dragObject.IsShow = false;
            selectedSlot = null;
            selectedGroup = null;
            currentArea = null;
            ActiveTweenPool.Instance.Kill(GetHashCode());
        }

        /// <summary>
        /// Broadcast with IsDrag true when a drag starts from the deck or the pointer enters the
        /// deck area during a drag, and with false on leaving the deck area or ending any drag.
        /// </summary>
        public class DragBinderCard : MessageBase
        {
            public bool IsDrag;
        }

        #region DeckEditorTrigger
        private void InitDeckEditorTrigger()
        {
            // The viewport gets the drag events, so a press on a binder card can become either a
            // card drag or a scroll; Drop is handled both here and on the binder area below.
            var trigger = binderViewport.AddComponent<EventTrigger>();
            SetEventTrigger(trigger, EventTriggerType.BeginDrag, OnBeginDrag_Binder);
            SetEventTrigger(trigger, EventTriggerType.EndDrag, OnEndDrag);
            SetEventTrigger(trigger, EventTriggerType.Drag, OnDrag);
            SetEventTrigger(trigger, EventTriggerType.Drop, OnDrop_Binder);

            var dropTrigger = binderDragArea.AddComponent<EventTrigger>();
            SetEventTrigger(dropTrigger, EventTriggerType.Drop, OnDrop_Binder);
            SetEventTrigger(dropTrigger, EventTriggerType.PointerEnter, OnPointerEnter_Binder);
            SetEventTrigger(dropTrigger, EventTriggerType.PointerExit, OnPointerExit_Binder);
        }
        private void InitDeckTrigger()
        {
            // The deck area takes every event itself, so a drop anywhere inside it, over a slot or
            // not, reaches OnDrop_Deck.
            var trigger = deckDragArea.AddComponent<EventTrigger>();
            SetEventTrigger(trigger, EventTriggerType.BeginDrag, OnBeginDrag_Deck);
            SetEventTrigger(trigger, EventTriggerType.EndDrag, OnEndDrag);
            SetEventTrigger(trigger, EventTriggerType.Drag, OnDrag);
            SetEventTrigger(trigger, EventTriggerType.Drop, OnDrop_Deck);
            SetEventTrigger(trigger, EventTriggerType.PointerEnter, OnPointerEnter_Deck);
            SetEventTrigger(trigger, EventTriggerType.PointerExit, OnPointerExit_Deck);
        }
        /// <summary>
        /// Wraps a typed callback as an EventTrigger entry; the cast relies on each event
        /// registered here delivering PointerEventData, as Unity's pointer and drag events do.
        /// </summary>
        private void SetEventTrigger(EventTrigger trigger, EventTriggerType eventID, Action<PointerEventData> callBack)
        {
            var entry = new EventTrigger.Entry() { eventID = eventID };
            entry.callback.AddListener(data => callBack((PointerEventData)data));
            trigger.triggers.Add(entry);
        }

        private void OnBeginDrag_Binder(PointerEventData data)
        {
            isDrag = true;
            // Drag angle from the press point in degrees, between -180 and 180: direction (0, 10)
            // gives 90 and counts as vertical, while (10, 0) gives 0 and (-10, -10) gives -135,
            // whose absolute value 135 fails the strict bound, so both are horizontal.
            var direction = data.position - data.pressPosition;
            var angle = Mathf.Atan2(direction.y, direction.x);
            var rotation = angle / Mathf.PI * 180;
            var rotationY = Mathf.Abs(rotation);
            bool isVertical = 45 < rotationY && rotationY < 135;

            // Only a press on something inside a ScrollRect can start a card drag; anything else
            // falls through to scrolling.
            if (data.selectedObject && data.selectedObject.GetComponentInParent<ScrollRect>() != null)
            {
                var slot = data.selectedObject.GetComponentInParent<DeckEditorCardSlot>();
                // A vertical drag on a draggable slot lifts the card, and any other drag scrolls
                // the binder.
                if (slot && slot.Dragable && isVertical != false)
                {
                    // Pointing selectedObject at the slot keeps OnDrag's selectedObject check true
                    // for the rest of the drag.
                    data.selectedObject = slot.gameObject;
                    selectedGroup = binderDragArea;

                    isScroll = false;
                    selectedSlot = slot;
                    // Cleared so the same slot cannot start a second drag until OnEndDrag sets it
                    // back.
                    selectedSlot.Dragable = false;
                    var card = selectedSlot.CardData;
                    var level = selectedSlot.Level;
                    var position = selectedSlot.transform.TransformDirection(selectedSlot.transform.position);
                    dragObject.ShowSelectedObject(card, level, position);
                    PlayAreaEffect(binderAreaEffect, 1f);
                }
                else
                {
                    // Forwarding the begin event lets the ScrollRect track the drag from its
                    // start, which its later OnDrag and OnEndDrag calls depend on.
                    isScroll = true;
                    binderScrollRect.OnBeginDrag(data);
                    SoundModule.PlaySoundGroup("UI_Page_TurnOver", 1f);
                }
            }
            else
            {
                isScroll = true;
                binderScrollRect.OnBeginDrag(data);
                SoundModule.PlaySoundGroup("UI_Page_TurnOver", 1f);
            }
        }

        /// <summary>
        /// Starts a card drag from the deck only when both the slot and the whole deck container
        /// allow it; there is no scroll fallback, and isDrag is set even when nothing is picked.
        /// </summary>
        private void OnBeginDrag_Deck(PointerEventData data)
        {
            isDrag = true;
            if (data.selectedObject == null)
                return;

            var slot = data.selectedObject.GetComponentInParent<DeckEditorCardSlot>();
            if (slot && slot.Dragable && deckContainer.Dragable)
            {
                data.selectedObject = slot.gameObject;
                selectedGroup = deckDragArea;
                selectedSlot = slot;
                selectedSlot.Dragable = false;

                var card = selectedSlot.CardData;
                var level = selectedSlot.Level;
                var position = selectedSlot.transform.TransformDirection(selectedSlot.transform.position);
                dragObject.ShowSelectedObject(card, level, position);
                PlayAreaEffect(deckAreaEffect, 1f);

                new DragBinderCard { IsDrag = true }.Dispatch();
            }
        }

        /// <summary>
        /// Runs on every drag event: with a card lifted it moves the floating card to the mouse and
        /// picks a hint from where the card came from and what currentArea marks; otherwise it
        /// feeds the scroll view while scrolling.
        /// </summary>
        private void OnDrag(PointerEventData data)
        {
            if (data.selectedObject && dragObject.IsShow)
            {
                // The mouse position goes through the main camera, and z is then set to the canvas
                // plane distance so the card sits on the canvas plane.
                dragObject.transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                dragObject.transform.position = dragObject.transform.position.OverrideZ(canvas.planeDistance);

                // With nothing under the pointer, the hint is cleared and the area checks are
                // skipped.
                if (data.pointerEnter == null)
                {
                    dragDescriptionText.CheckDefaultFont().text = string.Empty;
                    return;
                }
                // For a card taken from the deck: over its own card or over empty deck space the
                // hint is return-to-deck, over another card it previews a swap, over an empty slot
                // it offers add-to-slot, and outside the deck area it offers removal.
                if (selectedSlot.Type == DeckEditorCardSlot.SlotType.Deck)
                {
                    if (currentArea == deckAreaEffect)
                    {
                        var hoveredSlot = data.pointerEnter.GetComponentInParent<DeckEditorCardSlot>();
                        if (hoveredSlot != null)
                        {
                            if (hoveredSlot.State == DeckEditorCardSlot.SlotState.Card)
                            {
                                if (hoveredSlot.CardData == selectedSlot.CardData)
                                {
                                    dragDescriptionText.SetTextTranslator("Text/Deckeditor/Drag/RetunToDeck");
                                    dragObject.HideHoveredCard();
                                }
                                else
                                {
                                    dragDescriptionText.SetTextTranslator("Text/Deckeditor/Drag/SwapToSlot");
                                    dragObject.ShowHoveredCard(hoveredSlot.CardData, hoveredSlot.Level);
                                }
                            }
                            else
                            {
                                dragDescriptionText.SetTextTranslator("Text/Deckeditor/Drag/AddToSelectedSlot");
                                dragObject.HideHoveredCard();
                            }
                        }
                        else
                        {
                            dragDescriptionText.SetTextTranslator("Text/Deckeditor/Drag/RetunToDeck");
                            dragObject.HideHoveredCard();
                        }
                    }
                    else//binderArea
                    {
                        dragDescriptionText.SetTextTranslator("Text/Deckeditor/Drag/RemoveFromDeck");
                        dragObject.HideHoveredCard();
                    }
                }
                else if (selectedSlot.Type == DeckEditorCardSlot.SlotType.Binder)
                {
                    // For a card taken from the binder: over a filled deck slot it previews a
                    // replacement, over an empty slot or free deck space it offers adding, and
                    // elsewhere it shows return-to-binder.
                    if (currentArea == deckAreaEffect) //deckArea
                    {
                        var hoveredSlot = data.pointerEnter.GetComponentInParent<DeckEditorCardSlot>();
                        if (hoveredSlot != null)
                        {
                            if (hoveredSlot.State == DeckEditorCardSlot.SlotState.Card)
                            {
                                dragDescriptionText.SetTextTranslator("Text/Deckeditor/Drag/ChangeCardInDeck");
                                dragObject.ShowHoveredCard(hoveredSlot.CardData, hoveredSlot.Level);
                            }
                            else
                            {
                                dragDescriptionText.SetTextTranslator("Text/Deckeditor/Drag/AddToSelectedSlot");
                                dragObject.HideHoveredCard();
                            }
                        }
                        else
                        {
                            // When the deck list count is exactly 12, free deck space shows
                            // return-to-binder instead of add-to-empty-slot.
                            if (deckContainer.GetDeckCardListCount() == 12)
                                dragDescriptionText.SetTextTranslator("Text/Deckeditor/Drag/RetunToBinder");
                            else
                                dragDescriptionText.SetTextTranslator("Text/Deckeditor/Drag/AddToEmptySlot");
                            dragObject.HideHoveredCard();
                        }
                    }
                    else //binderArea
                    {
                        dragDescriptionText.SetTextTranslator("Text/Deckeditor/Drag/RetunToBinder");
                    }
                }
                else
                {
                    dragDescriptionText.CheckDefaultFont().text = string.Empty;
                }
            }
            else if (isScroll)
            {
                binderScrollRect.OnDrag(data);
            }
        }

        /// <summary>
        /// Handles only a card dragged out of the deck: it dispatches RemoveFromDeck with the
        /// card's index and cancels the drag, while a binder card dropped on the binder ends
        /// through OnEndDrag alone.
        /// </summary>
        private void OnDrop_Binder(PointerEventData data)
        {
            if (selectedSlot == null)
                return;

            if (selectedGroup == deckDragArea)
            {
                selectedGroup = null;
                selectedSlot.Dragable = false;
                new DeckEditorMessage.RemoveFromDeck()
                {
                    CardIndex = selectedSlot.CardIndex
                }.Dispatch();
                SoundModule.PlaySoundGroup("UI_Deck_Cardslot_Eject");
                // Unity sends Drop before EndDrag, so clearing selectedSlot here makes OnEndDrag
                // skip the return animation for this card.
                DragCancel();
            }
        }

        /// <summary>
        /// Any card dropped inside the deck area, whether it came from the binder or the deck,
        /// becomes a single AddToDeck message.
        /// </summary>
        private void OnDrop_Deck(PointerEventData data)
        {
            if (selectedSlot == null)
                return;
            selectedGroup = null;
            selectedSlot.Dragable = true;
            var sourceSlot = data.pointerEnter.GetComponentInParent<DeckEditorCardSlot>();
            // SlotIndex is the hovered slot's index, or -1 when the drop lands on deck space
            // outside any slot.
            int index = sourceSlot != null ? sourceSlot.SlotIndex : -1;
            new DeckEditorMessage.AddToDeck()
            {
                SlotIndex = index,
                CardIndex = selectedSlot.CardIndex,
            }.Dispatch();
            SoundModule.PlaySoundGroup("UI_Deck_Cardslot_Release");
            DragCancel();
        }

        /// <summary>
        /// Ends every drag, card or scroll: it resets both flags, closes the scroll drag, fades
        /// both glows to zero, clears the hint and broadcasts IsDrag false.
        /// </summary>
        private void OnEndDrag(PointerEventData data)
        {
            isDrag = false;
            isScroll = false;
            binderScrollRect.OnEndDrag(data);
            PlayAreaEffect(binderAreaEffect, 0f);
            // The deck glow is faded last, so currentArea ends as deckAreaEffect.
            PlayAreaEffect(deckAreaEffect, 0f);

            dragDescriptionText.CheckDefaultFont().text = string.Empty;
            new DragBinderCard { IsDrag = false }.Dispatch();

            // Still set only when no drop handler took the card; the floating card is hidden and
            // the slot scales back in.
            if(selectedSlot != null)
            {
                float delay = dragObject.HideSelectedObject();
                selectedSlot.Dragable = true;
                // The scale-up waits 30% of the hide duration; a hide of 0.5 s gives a delay of
                // 0.15 s.
                selectedSlot.PlayCardScaleUp(delay * 0.3f);
                selectedSlot = null;
            }
        }

        /// <summary>
        /// The glow lights only during a card drag, because dragObject is shown only while a card
        /// is lifted and not while scrolling.
        /// </summary>
        private void OnPointerEnter_Binder(PointerEventData data)
        {
            if (isDrag && dragObject.IsShow)
            {
                PlayAreaEffect(binderAreaEffect, 1f);
                SoundModule.PlaySoundGroup("UI_Deck_Cardslot_RollOver");
            }
        }

        private void OnPointerEnter_Deck(PointerEventData data)
        {
            if (isDrag && dragObject.IsShow)
            {
                PlayAreaEffect(deckAreaEffect, 1f);
                new DragBinderCard { IsDrag = true }.Dispatch();
                SoundModule.PlaySoundGroup("UI_Deck_Cardslot_RollOver");
            }
        }

        /// <summary>
        /// The exit fade runs whatever the drag state, and it also makes this area currentArea.
        /// </summary>
        private void OnPointerExit_Binder(PointerEventData data)
        {
            PlayAreaEffect(binderAreaEffect, 0f);
        }

        private void OnPointerExit_Deck(PointerEventData data)
        {
            PlayAreaEffect(deckAreaEffect, 0f);
            new DragBinderCard { IsDrag = false }.Dispatch();
        }

        /// <summary>
        /// Records the area as currentArea, kills the earlier fade on the same group so two tweens
        /// never fight, tweens alpha to the target over 0.2 s with OutBack easing, and pools the
        /// sequence under the group's hash code.
        /// </summary>
        private void PlayAreaEffect(CanvasGroup area, float alpha)
        {
            currentArea = area;
            var activePool = ActiveTweenPool.Instance;
            activePool.Kill(area.GetHashCode());
            var seq = DOTween.Sequence();
            seq.Join(DOTween.To(() => area.alpha, x => area.alpha = x, alpha, 0.2f).SetEase(Ease.OutBack));
            seq.Play();
            activePool.Add(area.GetHashCode(), seq);
        }
        #endregion
    }
}
