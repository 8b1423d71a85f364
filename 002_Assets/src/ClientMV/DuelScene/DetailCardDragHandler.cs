/*
 * Lets the player drag a card out of the detail-card view by moving the matching hand card. A
 * begin-drag message on the "DetailCard" channel resolves the shown card's hand behaviour and
 * records the start point, moving from Neutral to Ready. A later drag message at least 100 units
 * away closes the detail view, highlights the recommended slots, enlarges the hand card and moves
 * to Dragging. Update then moves the card with the mouse each frame until the button is released
 * or the turn/phase check fails. At that point it sends an up message to "CardSprite" and returns
 * to Neutral. Initialize must run before any message arrives, because every field it sets is used
 * unchecked afterwards.
 */
using static ClientMV.Data.DB;
using ClientMV.UI;
using Melvezo;
using DG.Tweening;
using UnityEngine;

namespace ClientMV.DuelScene
{
	internal class DetailCardDragHandler : MonoBehaviour
	{
		/// <summary>
		/// Neutral means idle, Ready means a begin-drag was accepted but the threshold is not yet
		/// passed, and Dragging means Update is moving the card each frame.
		/// </summary>
		private enum State
		{
			Neutral,
			Ready,
			Dragging
		}

		private UserSlotInputModule slotInput;
		private DetailCardModule detailCard;
		private MyPlayerHandModule myHand;

		private State state = State.Neutral;

		/// <summary>
		/// Pointer position from the begin-drag message, used only for the 100-unit threshold test.
		/// </summary>
		private Vector2 startPosition;
		/// <summary>
		/// Hand card's anchored position before the drag, passed to SimulateDrag on every frame.
		/// </summary>
		private Vector2 handOrigin;

		private HandCardBehaviour handCardBehaviour;
		private RectTransform selectedRect;
		private RectTransform rect;
		private Camera worldCamera;

		public void Initialize()
		{
			slotInput = GameSystem.FindModule<UserSlotInputModule>();
			detailCard = GameSystem.FindModule<DetailCardModule>();
			myHand = GameSystem.FindModule<MyPlayerHandModule>();
			state = State.Neutral;
			rect = GetComponent<RectTransform>();
			worldCamera = GameObjectEx.Find<Canvas>("Front Layers").worldCamera;
		}

		private void Awake()
		{
			// Registration lets the Handler-tagged OnHandle methods below receive messages.
			Melvezo.GameSystem.RegisterObject(this, null);
		}

		private void OnDestroy()
		{
			Melvezo.GameSystem.UnregisterObject(this, null);
		}

		private void Update()
		{
			if (state == State.Dragging)
			{
				if (Input.GetMouseButton(0) && myHand.IsMyTurnAndPhase)
				{
					Drag();
				}
				else
				{
					// Ending the drag re-sends the release as an up event on the hand card's own
					// hit box, so the "CardSprite" handlers finish the drop as if the hand card
					// had been dragged directly.
					new MVUIInputModule.MVUIUp { GameObject = handCardBehaviour.HitBox }.Dispatch("CardSprite");
					state = State.Neutral;
				}
			}
		}

		private void Drag()
		{
			var mousePosition = Input.mousePosition;
			var currentPosition = ScreenPointToLocalPoint(mousePosition);
			// The card jumps to the mouse position each frame rather than moving by an offset.
			selectedRect.anchoredPosition = currentPosition;
			handCardBehaviour.SimulateDrag(handOrigin);
			new DragByDetail { GameObject = handCardBehaviour.HitBox }.Dispatch(null);
		}

		private Vector2 ScreenPointToLocalPoint(Vector2 currentPosition)
		{
			Vector2 localPoint;
			// Converts into this object's rect space using the camera of the "Front Layers"
			// canvas; the return value of the call is ignored.
			RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, currentPosition, worldCamera, out localPoint);

			return localPoint;
		}

		[Melvezo.Handler("DetailCard")]
		void OnHandle(MVUIInputModule.MVUIBeginDrag msg)
		{
			// myHand is read here before the null check further down, so Initialize must already
			// have run.
			if (myHand.IsObserveMode)
			{
				return;
			}

			if(state != State.Neutral)
			{
				return;
			}

			if (detailCard == null)
			{
				return;
			}

			var cardID = detailCard.GetCardId();

			if (myHand == null)
			{
				return;
			}

			var card = myHand.GetCard(cardID);

			if (card == null)
			{
				return;
			}

			handCardBehaviour = myHand.GetHandCardBehaviour(cardID);
			if (handCardBehaviour == null)
			{
				return;
			}

			selectedRect = handCardBehaviour.GetComponent<RectTransform>();
			if (selectedRect == null)
			{
				return;
			}

			// Any failed lookup above leaves the state at Neutral, so the drag is simply ignored.
			startPosition = msg.Origin;
			handOrigin = selectedRect.anchoredPosition;
			state = State.Ready;
		}

		[Melvezo.Handler("DetailCard")]
		void OnHandle(MVUIInputModule.MVUIDrag msg)
		{
			if (myHand.IsObserveMode)
			{
				return;
			}

			if (state != State.Ready)
			{
				return;
			}

			var dragThreshold = Vector3.Distance(startPosition, msg.Origin);
			// For example, a start of (0,0) and a pointer at (60,80) gives exactly 100, which
			// passes; (60,79) stays in Ready.
			if (dragThreshold < 100f)
			{
				return;
			}

			int cardID = detailCard.GetCardId();

			detailCard.Close();
			slotInput.UpdateRecommendSlot(cardID);
			handCardBehaviour.transform.DOScale(new Vector3(PresentationDataRepository.Data.PlayerHand.SelectCardScale, PresentationDataRepository.Data.PlayerHand.SelectCardScale, 1f), PresentationDataRepository.Data.PlayerHand.SelectCardDuration).SetEase(PresentationDataRepository.Data.PlayerHand.SelectCardEase);
			selectedRect.anchoredPosition = ScreenPointToLocalPoint(msg.Origin);
			state = State.Dragging;
		}

		[Melvezo.Handler("DetailCard")]
		void OnHandle(MVUIInputModule.MVUIUp msg)
		{
			// Any release on the detail card resets the state, so a press let go before the
			// threshold cancels Ready.
			state = State.Neutral;
		}
	}
}
