/*
 * Shows the deck's leader card as a rotating queue of CardViewLayout children, where the front of
 * the queue is the visible card. Awake parks every child at outPossitionX, transparent and
 * inactive. InitLeader shows the front card in place without animation. SetLeader slides the front
 * card out, slides the next one in after a delay, and moves the outgoing view to the back.
 * SetLeader needs at least two child views, because it peeks at the queue right after dequeuing.
 */
using System.Collections.Generic;
using EvtaRel.Data;
using DG.Tweening;
using Melvezo;
using Sirenix.OdinInspector;
using UnityEngine;
using MVUIPartBehaviour = ClientMV.UI.MVUIPartBehaviour;

namespace ClientMV.UI.DeckEditor
{
	public class LeaderCardSlot : MVUIPartBehaviour
	{
		[SerializeField, FoldoutGroup("Leader Animation")]
		private float inPossitionX;
		[SerializeField, FoldoutGroup("Leader Animation")]
		private float outPossitionX = -400f;
		[SerializeField, FoldoutGroup("Leader Animation")]
		private float duration = 0.4f;
		[SerializeField, FoldoutGroup("Leader Animation")]
		private float delay = 0.25f;
		[SerializeField, FoldoutGroup("Leader Animation")]
		private Ease outEase = Ease.InExpo;
		[SerializeField, FoldoutGroup("Leader Animation")]
		private Ease inEase = Ease.OutBack;

		private Queue<CardViewLayout> leaderCardQueue;

		protected override void Awake()
		{
			base.Awake();

			// The order in which the children are returned becomes the rotation order.
			leaderCardQueue = new Queue<CardViewLayout>(GetComponentsInChildren<CardViewLayout>(transform));

			foreach (CardViewLayout cardView in leaderCardQueue)
			{
				cardView.transform.localPosition = cardView.transform.localPosition.OverrideX(outPossitionX);
				// This guarantees each view has a CanvasGroup, which SetLeader later fetches with
				// GetComponent.
				cardView.GetOrAddComponent<CanvasGroup>().alpha = 0f;

				cardView.SetActive(false);
			}
		}

		public void InitLeader(CardData data)
		{
			CardViewLayout current = leaderCardQueue.Peek();

			current.SetActive(true);

			current.Set(data);
			current.transform.localPosition = current.transform.localPosition.OverrideX(0f);
			current.GetOrAddComponent<CanvasGroup>().alpha = 1f;
		}

		public void SetLeader(CardData data)
		{
			ActiveTweenPool.Instance.Kill(GetHashCode(), true);

			//팰쳐 앞이 팰쳐보드가 날아가는 애니매이션 끝날때 Active비활성화

			CardViewLayout cardView = leaderCardQueue.Dequeue();
			CanvasGroup cg = cardView.GetComponent<CanvasGroup>();

			Sequence s = DOTween.Sequence();
			s.Append(cardView.transform.DOLocalMoveX(outPossitionX, duration).SetEase(outEase));
			s.Join(DOTween.To(() => cg.alpha, a => cg.alpha = a, 0f, duration).SetEase(outEase));

			s.OnComplete(() =>
			{
				cardView.SetActive(false);
			});

			//팰쳐 뒤가 날아오는 애니매이션 시작 할때 비활성화 한걸 활성화
			CardViewLayout nextCardView = leaderCardQueue.Peek();
			CanvasGroup nextCg = nextCardView.GetComponent<CanvasGroup>();

			Sequence nextSeq = DOTween.Sequence();
			nextSeq.OnStart(() =>
			{
				nextCardView.SetActive(true);
			});
			nextSeq.Append(nextCardView.transform.DOLocalMoveX(inPossitionX, duration).SetEase(inEase));
			nextSeq.Join(DOTween.To(() => nextCg.alpha, a => nextCg.alpha = a, 1f, duration).SetEase(inEase));

			Sequence mySequence = DOTween.Sequence();
			mySequence.Append(s);
			// The incoming card starts after delay. With duration 0.4 and delay 0.25, it begins
			// 0.15s before the outgoing card finishes, and the whole swap takes 0.65s.
			mySequence.Insert(delay, nextSeq);
			mySequence.Play();

			// The new leader data is applied right away, before the sequence's OnStart activates
			// the view.
			nextCardView.Set(data);
			// The outgoing view goes to the back of the queue, so with two views they take turns.
			leaderCardQueue.Enqueue(cardView);

			ActiveTweenPool.Instance.Add(GetHashCode(), mySequence);
		}
	}
}
