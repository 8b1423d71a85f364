/*
 * Lets a card shown in the detail view be dragged by moving its matching hand card. A begin-drag
 * on the detail card moves Neutral to Ready if the card is in the player's hand. A drag that
 * travels at least 100 from the start moves to Dragging, closes the detail view and scales up the
 * hand card. While Dragging, Update moves the hand card to the pointer each frame until the button
 * is released or it stops being the player's turn and phase. Initialize must run first, since it
 * resolves the modules, this RectTransform and the camera.
 */
using Melvezo;
using static ClientMV.Data.DB;
using ClientMV.UI;
using DG.Tweening;
using UnityEngine;
using static MVUIInputModule;

namespace ClientMV.DuelScene
{
    partial class DetailCardDragHandler : MonoBehaviour
    {
        public void Initialize()
        {
            slotInput = GameSystem.FindModule<UserSlotInputModule>();
            detailCard = GameSystem.FindModule<DetailCardModule>();
            myHand = GameSystem.FindModule<MyPlayerHandModule>();
            state = State.Neutral;
            rect = GetComponent<RectTransform>();
            // The world camera of the "Front Layers" canvas is used for every screen-to-local
            // conversion.
            var canvas = GameObjectEx.Find<Canvas>("Front Layers");
            worldCamera = canvas.worldCamera;
        }

        #region =================================================================== LIFTIME

        void Awake()
        {
            GameSystem.RegisterObject(this);
        }

        void OnDestroy()
        {
            GameSystem.UnregisterObject(this);
        }
        #endregion =================================================================== LIFTIME

        void Update()
        {
            if (state == State.Dragging)
            {
                // Turn and phase are rechecked every frame, so the drag ends as soon as either
                // stops holding.
                if (Input.GetMouseButton(0) && myHand.IsMyTurnAndPhase)
                {
                    Drag();
                }
                else
                {
                    // The release is sent as an MVUIUp on the "CardSprite" channel, targeting the
                    // hand card's hit box.
                    new MVUIUp() { GameObject = handCardBehaviour.HitBox }.Dispatch("CardSprite");
                    state = State.Neutral;
                }
            }
        }

        void Drag()
        {
            Vector3 currentPosition = Input.mousePosition;
            var localPosition = ScreenPointToLocalPoint(currentPosition);
            selectedRect.anchoredPosition = localPosition;
            // handOrigin, the hand card's position before the drag, is passed with every simulated
            // drag step.
            handCardBehaviour.SimulateDrag(handOrigin);

            new DragByDetail() { GameObject = handCardBehaviour.HitBox }.Dispatch();
        }

        Vector2 ScreenPointToLocalPoint(Vector2 currentPosition)
        {
            RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, currentPosition, worldCamera, out var pos);
            return pos;
        }

        [Handler("DetailCard")]
        void OnHandle(MVUIBeginDrag msg)
        {
            if (myHand.IsObserveMode)
                return;

            if (state != State.Neutral)
                return;

            if (detailCard == null)
                return;

            // The card must be in the player's own hand; otherwise the begin-drag is ignored and
            // the state stays Neutral.
            var cardId = detailCard.GetCardId();

            if (myHand == null)
                return;
            if (myHand.GetCard(cardId) == null)
                return;

            handCardBehaviour = myHand.GetHandCardBehaviour(cardId);
            if (handCardBehaviour == null)
                return;

            selectedRect = handCardBehaviour.GetComponent<RectTransform>();
            if (selectedRect == null)
                return;

            // startPosition feeds the distance threshold in the drag handler; handOrigin is kept
            // for SimulateDrag.
            startPosition = msg.Origin;
            handOrigin = selectedRect.anchoredPosition;

            state = State.Ready;
            new BeginDragByDetail() { GameObject = handCardBehaviour.HitBox }.Dispatch();
        }

        [Handler("DetailCard")]
        void OnHandle(MVUIDrag msg)
        {
            if (myHand.IsObserveMode)
                return;

            if (state != State.Ready)
                return;

            // Small movements stay in Ready: a pointer 60 away from the start does nothing, while
            // 100 or more starts the drag.
            if (Vector3.Distance(startPosition, msg.Origin) < 100)
                return;

            var cardId = detailCard.GetCardId();
            // The id is read before Close so it is still available for the recommended-slot
            // update.
            detailCard.Close();
            slotInput.UpdateRecommendSlot(cardId);

            handCardBehaviour.transform.DOScale(new Vector3(PresentationDataRepository.Data.PlayerHand.SelectCardScale, PresentationDataRepository.Data.PlayerHand.SelectCardScale, 1), PresentationDataRepository.Data.PlayerHand.SelectCardDuration)
                .SetEase(PresentationDataRepository.Data.PlayerHand.SelectCardEase);
            // The hand card jumps to the pointer at once instead of waiting for the next Update.
            selectedRect.anchoredPosition = ScreenPointToLocalPoint(msg.Origin);
            state = State.Dragging;
        }

        [Handler("DetailCard")]
        void OnHandle(MVUIUp msg)
        {
            // An MVUIUp on the detail card resets from any state; if it arrives while Dragging,
            // Update stops moving the card without sending its own MVUIUp.
            state = State.Neutral;
        }
    }
}
