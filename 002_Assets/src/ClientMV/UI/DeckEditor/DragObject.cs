/*
 * Drives the deck editor's drag preview: a selected card pops in at a start position and flies
 * back when released, and a hovered card slides out to the side while a card is held. Every
 * animation is a DOTween sequence stored in ActiveTweenPool under the hash of the card view it
 * moves. Before a new sequence for the same view is added, the old one is passed to Kill, so the
 * new one replaces it. ShowHoveredCard does nothing until ShowSelectedObject has set
 * selectedCardData. HideSelectedObject returns its flight time so callers can time their next
 * step.
 */
using System;
using EvtaRel.Data;
using DG.Tweening;
using Melvezo;
using SELRINOR.Network;
using Sirenix.OdinInspector;
using UnityEngine;
using MVUIPartBehaviour = ClientMV.UI.MVUIPartBehaviour;

namespace ClientMV.UI.DeckEditor
{
	public class DragObject : MVUIPartBehaviour
	{
		[SceneObject("./")]
		private CanvasGroup canvasGroup;
		[SceneObject("./CurrentCardInDeck")]
		private CardView hoveredCard;
		[SceneObject("./SelectedCardView")]
		private CardView selectedCard;

		[SerializeField, FoldoutGroup("카드 등장(Alpha)"), LabelText("Start Value")]
		private float enter_alpha;
		[SerializeField, FoldoutGroup("카드 퇴장(Alpha)"), LabelText("End Value")]
		private float exit_alpha;

		/// <summary>
		/// Set by ShowSelectedObject and used as the target HideSelectedObject flies back to.
		/// </summary>
		private Vector3 startPos;
		/// <summary>
		/// The hovered card's resting local position as placed in the scene. PlayHoveredCard slides
		/// the card from local zero out to this point.
		/// </summary>
		private Vector3 sideObjPos;
		private CardData selectedCardData;
		private CardData hoveredCardData;

		[SerializeField, FoldoutGroup("카드 등장(공통)"), LabelText("Duration")]
		private float enter_duration = 0.2f;
		[SerializeField, FoldoutGroup("카드 등장(Scale)"), LabelText("Start Value")]
		private float enter_scale = 0.8f;
		[SerializeField, FoldoutGroup("카드 등장(Scale)"), LabelText("Ease")]
		private Ease enter_scale_ease = Ease.OutBack;
		[SerializeField, FoldoutGroup("카드 등장(Alpha)"), LabelText("Ease")]
		private Ease enter_alpha_ease = Ease.OutBack;
		[SerializeField, FoldoutGroup("카드 퇴장(Move)"), LabelText("Duration Min")]
		private float move_duration_range_min = 0.05f;
		[SerializeField, FoldoutGroup("카드 퇴장(Move)"), LabelText("Duration Max")]
		private float move_duration_range_max = 0.2f;
		[SerializeField, FoldoutGroup("카드 퇴장(Scale)"), LabelText("End Value")]
		private float exit_scale = 0.8f;
		[SerializeField, FoldoutGroup("카드 퇴장(Scale)"), LabelText("Duration")]
		private float exit_scale_duration = 0.05f;
		[SerializeField, FoldoutGroup("카드 퇴장(Scale)"), LabelText("Ease")]
		private Ease exit_scale_ease = Ease.OutCirc;
		[SerializeField, FoldoutGroup("카드 퇴장(Alpha)"), LabelText("Duration")]
		private float exit_alpha_duration = 0.05f;
		[SerializeField, FoldoutGroup("카드 퇴장(Alpha)"), LabelText("Ease")]
		private Ease exit_alpha_ease = Ease.OutCirc;
		[SerializeField, FoldoutGroup("후버 카드"), LabelText("Duration")]
		private float hoveredCard_duration = 0.05f;
		[SerializeField, FoldoutGroup("후버 카드"), LabelText("Ease")]
		private Ease hoveredCard_Ease = Ease.OutCirc;

		/// <summary>
		/// Setting false clears both card data fields and deactivates both views at once, with no
		/// animation. Setting true only activates the selected view.
		/// </summary>
		public bool IsShow
		{
			get { return selectedCard.IsActive(); }
			set
			{
				if (value)
				{
					selectedCard.SetActive(true);
				}
				else
				{
					selectedCardData = null;

					hoveredCardData = null;
					ActiveTweenPool.Instance.Kill(hoveredCard.GetHashCode(), false);

					selectedCard.SetActive(false);
					hoveredCard.SetActive(false);
				}
			}
		}

		protected override void Awake()
		{
			base.Awake();

			// This must be captured before HideHoveredCard runs. If the card starts active, that
			// call tweens it back to local zero, and the side position would be lost.
			sideObjPos = hoveredCard.transform.localPosition;

			HideHoveredCard();
		}

		public void ShowSelectedObject(CardData cardData, int level, Vector3 start)
		{
			startPos = start;
			selectedCardData = cardData;

			ActiveTweenPool.Instance.Kill(selectedCard.GetHashCode(), false);

			var enterSequence = DOTween.Sequence();
			// Position, scale and alpha are reset in OnStart, so each entry starts from
			// enter_scale and enter_alpha even if an earlier exit left other values. Both tweens
			// below then run together to full scale and alpha over enter_duration.
			enterSequence.OnStart(() =>
			{
				selectedCard.SetActive(true);
				selectedCard.Set(cardData, level);

				transform.localPosition = startPos;
				transform.localScale = Vector3.one * enter_scale;
				canvasGroup.alpha = enter_alpha;
			});
			enterSequence.Join(transform.DOScale(Vector3.one, enter_duration).SetEase(enter_scale_ease));
			enterSequence.Join(DOTween.To(() => { return canvasGroup.alpha; }, a => { canvasGroup.alpha = a; }, 1f, enter_duration).SetEase(enter_alpha_ease));
			enterSequence.Play();

			ActiveTweenPool.Instance.Add(selectedCard.GetHashCode(), enterSequence);
		}

		public float HideSelectedObject()
		{
			selectedCardData = null;

			hoveredCardData = null;
			ActiveTweenPool.Instance.Kill(hoveredCard.GetHashCode(), false);
			HideHoveredCard();

			// World distance divided by 10 is a blend factor between the minimum and maximum
			// durations.
			float distLimit = Mathf.Abs(Vector3.Distance(transform.position, startPos))/10f;

			// Worked example with min 0.05 and max 0.2: a distance of 5 gives a factor of 0.5 and
			// a duration of 0.1 + 0.025 = 0.125. A distance of 20 gives a factor of 2 and a
			// duration of 0.35, which the next two lines clamp to 0.2.
			float duration = move_duration_range_max*distLimit + move_duration_range_min*(1f - distLimit);
			duration = Mathf.Max(move_duration_range_min, duration);
			duration = Mathf.Min(duration, move_duration_range_max);

			ActiveTweenPool.Instance.Kill(selectedCard.GetHashCode(), false);

			var exitSequence = DOTween.Sequence();
			exitSequence.Join(transform.DOMove(startPos, duration).SetEase(exit_scale_ease));
			// Inserting at duration minus the fade length makes the fade end exactly when the move
			// ends. The scale tween on the next line is placed the same way.
			exitSequence.Insert(duration - exit_alpha_duration, DOTween.To(() => { return canvasGroup.alpha; }, a => { canvasGroup.alpha = a; }, exit_alpha, exit_alpha_duration).SetEase(exit_alpha_ease));
			exitSequence.Insert(duration - exit_scale_duration, transform.DOScale(exit_scale, exit_scale_duration).SetEase(exit_scale_ease));
			// Only the view is deactivated. Position, scale and alpha keep their exit values until
			// the next ShowSelectedObject resets them.
			exitSequence.OnComplete(() =>
			{
				selectedCard.SetActive(false);
			});
			exitSequence.Play();

			ActiveTweenPool.Instance.Add(selectedCard.GetHashCode(), exitSequence);

			return duration;
		}

		public void ShowHoveredCard(CardData cardData, int level)
		{
			// Hovering the same card again, or hovering while nothing is selected, is ignored.
			if (hoveredCardData == cardData || selectedCardData == null)
			{
				return;
			}

			// A card that is already showing is first slid back, and the new one plays from that
			// hide's completion callback.
			if (hoveredCardData != null && hoveredCard.IsActive())
			{
				HideHoveredCard(() => { PlayHoveredCard(cardData, level); });
			}
			else
			{
				PlayHoveredCard(cardData, level);
			}

			// This runs after HideHoveredCard has cleared hoveredCardData, so the new card is what
			// ends up recorded.
			hoveredCardData = cardData;
		}

		public void HideHoveredCard(Action onComplete = null)
		{
			// When the card is already hidden, onComplete is not invoked. ShowHoveredCard
			// therefore passes a callback only when the card is active.
			if (!hoveredCard.IsActive())
			{
				return;
			}

			hoveredCardData = null;
			ActiveTweenPool.Instance.Kill(hoveredCard.GetHashCode(), false);

			var mySequence = DOTween.Sequence();
			mySequence.Join(hoveredCard.transform.DOLocalMove(Vector3.zero, hoveredCard_duration).SetEase(hoveredCard_Ease));
			// The callback runs before SetActive(false). PlayHoveredCard reactivates the card in
			// its own sequence's OnStart rather than immediately.
			mySequence.OnComplete(() =>
			{
				if (onComplete != null)
				{
					onComplete();
				}

				hoveredCard.SetActive(false);
			});
			mySequence.Play();

			ActiveTweenPool.Instance.Add(hoveredCard.GetHashCode(), mySequence);
		}

		/// <summary>
		/// The card starts at local zero, behind the selected card, and slides out to sideObjPos
		/// over hoveredCard_duration.
		/// </summary>
		private void PlayHoveredCard(CardData cardData, int level)
		{
			ActiveTweenPool.Instance.Kill(hoveredCard.GetHashCode(), false);

			Sequence mySequence = DOTween.Sequence();
			mySequence.OnStart(() =>
			{
				hoveredCard.SetActive(true);
				hoveredCard.Set(cardData, level);

				hoveredCard.transform.localPosition = Vector3.zero;
			});
			mySequence.Join(hoveredCard.transform.DOLocalMove(sideObjPos, hoveredCard_duration).SetEase(hoveredCard_Ease));
			mySequence.Play();

			ActiveTweenPool.Instance.Add(hoveredCard.GetHashCode(), mySequence);
		}
	}
}
