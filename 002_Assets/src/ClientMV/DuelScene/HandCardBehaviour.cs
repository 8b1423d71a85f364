/*
 * A hand card that the player drags toward the field. It is bound to a HandCard through
 * Initialize, and the drag messages from the input module move it. While it is dragged, its height
 * above the drag start decides IsAboveHand, how far the card fades out and how strongly the ready
 * effect shows. If it is dropped and not being used, a tween moves it back to handPosition and
 * then sets it Neutral. SetDiscard and RemoveFailureRecover stop that tween, and Drawing is used
 * both for cards entering the hand and for cards returning to it.
 */
using ClientMV.Data;
using DG.Tweening;
using EvtaRel.Data;
using Melvezo;
using UnityEngine;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// 내 손패 카드 한 장의 오브젝트 ("CardSprite"): MyPlayerHandBehaviour 가 만들고 HandCard(카드 상태)와 묶는다.
    /// 손패로 들어오는 중(Drawing) / 제자리(Neutral) / 끌리는 중(Dragging) / 버려지는 중(Discard) 상태를 가지며,
    /// 끌리는 동안 손패 위로 올라왔는지(IsAboveHand)를 보고 사용 대기 이펙트를 보여 준다.
    /// 놓았는데 쓰이지 않은 카드는 손패 자리로 되돌아간다 (failure recover).
    /// </summary>
    public class HandCardBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Only Neutral accepts a new drag and only Dragging accepts move or drop messages, so
        /// Drawing and Discard cards ignore input.
        /// </summary>
        enum State
        {
            Drawing,
            Neutral,
            Dragging,
            Discard,
        }

        /// <summary>
        /// Starts as Drawing, so the card takes no drags until something calls SetNeutral.
        /// </summary>
        private State state = State.Drawing;
        private HandCard card;
        private ParticleSystem readyEffect;
        private CanvasGroup readyCanvasGroup;
        private CanvasGroup canvasGroup;
        /// <summary>
        /// Point the card was dragged from and the target of the return tween; it is also the
        /// origin for the above-hand test.
        /// </summary>
        private Vector2 handPosition;
        /// <summary>
        /// Return tween started by a drop that did not use the card; null when no return is
        /// running.
        /// </summary>
        private Tween failureRecover;

        public GameObject RelatedDummy;
        public bool isFlipped;

        public CardView CardView { get; private set; }
        public BoxCollider Collider { get; private set; }
        public GameObject HitBox => gameObject;

        public int CardId => card.CardId;
        public string Name => card.Name;
        public int CardCost => card.CardCost;
        public CardType CardType => card.CardType;
        public bool IsAvailable => card.IsAvailable;
        public bool IsMarkedDiscard => card.IsMarkedDiscard;
        public bool IsBeingUsed
        {
            get { return card.IsBeingUsed; }
            set { card.IsBeingUsed = value; }
        }

        public bool IsAboveHand { get; private set; }

        /// <summary>카드가 지금 있는 자리 (손패 루트 기준)</summary>
        public Vector2 CurrentPoint => transform.localPosition;

        public void Initialize(HandCard handCard, ParticleSystem cardInReadyEffect, CanvasGroup cardInReadyCanvasGroup)
        {
            card = handCard;
            readyEffect = cardInReadyEffect;
            readyCanvasGroup = cardInReadyCanvasGroup;
            CardView = GetComponentInChildren<CardView>();
            Collider = GetComponent<BoxCollider>();
            // Whole-card alpha, faded while the card is held above the hand.
            canvasGroup = gameObject.GetOrAddComponent<CanvasGroup>();
            state = State.Drawing;
            // Registration lets the Handler methods below receive input messages; OnDestroy undoes
            // it.
            GameSystem.RegisterObject(this);
        }

        private void OnDestroy()
        {
            // Killing the return tween keeps its OnComplete from calling SetNeutral on a destroyed
            // card.
            failureRecover?.Kill();
            GameSystem.UnregisterObject(this);
        }

        public bool IsDrawing()
        {
            return state == State.Drawing;
        }

        public bool IsDragging()
        {
            return state == State.Dragging;
        }

        public void SetNeutral()
        {
            state = State.Neutral;
            IsAboveHand = false;
        }

        public void SetDiscard()
        {
            // Stops any return move so the discard state is not overwritten by SetNeutral when the
            // tween completes.
            failureRecover?.Kill();
            state = State.Discard;
            IsAboveHand = false;
            HideReadyEffect();
        }

        /// <summary>되돌아가던 카드가 손패에서 빠질 때: 되돌아가기를 멈춘다</summary>
        public void RemoveFailureRecover()
        {
            // Kill does not run OnComplete, so the card stays in Drawing and does not become
            // Neutral.
            failureRecover?.Kill();
            failureRecover = null;
            HideReadyEffect();
        }

        /// <summary>상세 카드를 끌 때: 이 카드가 handOrigin 에서 지금 자리로 끌린 것으로 친다</summary>
        public void SimulateDrag(Vector2 handOrigin)
        {
            // A Neutral card starts a drag from handOrigin. A card that is already Dragging keeps
            // its first origin, and Drawing or Discard cards are left unchanged.
            if (state == State.Neutral)
            {
                state = State.Dragging;
                handPosition = handOrigin;
            }
            if (state == State.Dragging)
            {
                SetGhostByDistance(CurrentPoint);
            }
        }

        [Handler(MVUIInputModule.CARDSPRITE_FILTER)]
        private void OnHandle(MVUIInputModule.MVUIBeginDrag msg)
        {
            // Ignores messages meant for other card sprites and drags that start while the card is
            // not resting in the hand.
            if (msg.GameObject != HitBox || state != State.Neutral)
            {
                return;
            }
            state = State.Dragging;
            // Remembers where the drag began so a failed drop can move back here.
            handPosition = CurrentPoint;
        }

        [Handler(MVUIInputModule.CARDSPRITE_FILTER)]
        private void OnHandle(MVUIInputModule.MVUIDrag msg)
        {
            if (msg.GameObject != HitBox || state != State.Dragging)
            {
                return;
            }
            // The pointer delta is added straight to the local position, so the card follows the
            // pointer in the hand root's space.
            transform.localPosition += (Vector3)msg.Delta;
            SetGhostByDistance(CurrentPoint);
        }

        [Handler(MVUIInputModule.CARDSPRITE_FILTER)]
        private void OnHandle(MVUIInputModule.MVUIUp msg)
        {
            if (msg.GameObject != HitBox || state != State.Dragging)
            {
                return;
            }
            HideReadyEffect();
            // A card that is being used keeps the Dragging state here and is not moved back.
            if (IsBeingUsed)
            {
                return;
            }

            // 쓰이지 않았으니 손패 자리로 되돌린다
            state = State.Drawing;
            IsAboveHand = false;
            // Moves back over the hand's card-move duration; the card stays Drawing until the
            // tween ends, so it cannot be grabbed mid-return.
            failureRecover = transform.DOLocalMove(handPosition, DB.PresentationDataRepository.Data.PlayerHand.OtherCardsMoveDuration)
                .OnComplete(() =>
                {
                    // Clears the handle before SetNeutral so a later RemoveFailureRecover has
                    // nothing to kill.
                    failureRecover = null;
                    SetNeutral();
                });
        }

        private void SetGhostByDistance(Vector2 currentPosition)
        {
            // The effect follows the card's world position and scale, but it is switched on only
            // for available cards that are not already showing it.
            if (readyEffect != null)
            {
                readyEffect.transform.position = transform.position;
                readyEffect.transform.localRotation = Quaternion.identity;
                readyEffect.transform.localScale = transform.localScale;
                if (IsAvailable && readyEffect.gameObject.activeSelf == false)
                {
                    readyEffect.gameObject.SetActive(true);
                    readyEffect.Play();
                }
            }

            float distanceX = currentPosition.x - handPosition.x;
            float distanceY = currentPosition.y - handPosition.y;
            // The line the card must cross rises with the hand's CardAngle away from the origin,
            // 100 units up. If CardAngle were 0, the threshold would be a flat 100 units above the
            // drag start.
            float tangentValue = Mathf.Tan(DB.PresentationDataRepository.Data.PlayerHand.CardAngle * Mathf.Deg2Rad) * distanceX + 100;

            // Read by other code; it is true whenever the card is past the line, even for cards
            // that are unavailable or marked for discard.
            IsAboveHand = distanceY > tangentValue;
            if (IsAvailable && !IsMarkedDiscard && IsAboveHand)
            {
                // The card fades over the 100 units past the line. For example, 50 units past
                // gives an alpha of 1 − 50/100 = 0.5 for the card and 0.5 for the ready group.
                float alpha = (distanceY - tangentValue) * (1f / -100f) + 1f;
                alpha = alpha > 1f ? 1f : alpha;
                canvasGroup.alpha = alpha;
                SetReadyAlpha(1.0f - alpha);
            }
            else
            {
                // Below the line, or for a card that cannot be played, the card is fully shown and
                // the ready group is hidden.
                canvasGroup.alpha = 1f;
                SetReadyAlpha(0f);
            }
        }

        private void SetReadyAlpha(float alpha)
        {
            if (readyCanvasGroup != null)
            {
                readyCanvasGroup.alpha = alpha;
            }
        }

        private void HideReadyEffect()
        {
            // Null checks let this run on a card that Initialize has not set up.
            if (canvasGroup != null)
            {
                canvasGroup.alpha = 1f;
            }
            SetReadyAlpha(0f);
            if (readyEffect != null)
            {
                readyEffect.gameObject.SetActive(false);
            }
        }
    }
}
