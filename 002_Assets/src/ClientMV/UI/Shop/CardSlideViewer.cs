/*
 * Shows one card at a time from a list and steps through it with horizontal swipes, wrapping at
 * both ends. Initialize sets the list, finds the CardView and shows the first card. The start and
 * end positions of a drag decide the step, and Show wraps the index and binds that card.
 */
namespace ClientMV.UI.Shop
{
    using System.Collections.Generic;
    using EvtaRel.Data;
    using UnityEngine;
    using UnityEngine.EventSystems;

    /// <summary>
    /// 카드를 한 장씩 보여 줍니다. 옆으로 밀면 다음/이전 카드로 넘어가고, 끝에서는 처음으로 돌아갑니다.
    /// </summary>
    public class CardSlideViewer : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [SerializeField]
        private float swipeThreshold = 50f;

        private CardView cardView;
        private List<CardData> cardDatas = new List<CardData>();
        private int currentIndex;
        private Vector2 dragStartPosition;

        public void Initialize(List<CardData> cardDatas)
        {
            // A null list becomes empty, so Show hides the card view instead of failing.
            this.cardDatas = cardDatas ?? new List<CardData>();
            if (cardView == null)
            {
                // The true argument also finds an inactive CardView; the view is looked up once
                // and kept.
                cardView = GetComponentInChildren<CardView>(true);
            }
            Show(0);
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            dragStartPosition = eventData.position;
        }

        /// <summary>
        /// Empty but needed: Unity sends begin-drag and end-drag only to objects that also handle
        /// drag.
        /// </summary>
        public void OnDrag(PointerEventData eventData)
        {
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            float distance = eventData.position.x - dragStartPosition.x;
            // A left swipe of at least swipeThreshold (50 by default) goes to the next card and a
            // right swipe to the previous one; shorter drags change nothing.
            if (distance <= -swipeThreshold)
            {
                Show(currentIndex + 1);
            }
            else if (distance >= swipeThreshold)
            {
                Show(currentIndex - 1);
            }
        }

        private void Show(int index)
        {
            if (cardView == null)
            {
                return;
            }

            if (cardDatas.Count == 0)
            {
                cardView.gameObject.SetActive(false);
                return;
            }

            // The double modulo also wraps negative indexes: with 5 cards, -1 gives 4 and 5 gives
            // 0.
            currentIndex = (index % cardDatas.Count + cardDatas.Count) % cardDatas.Count;
            cardView.gameObject.SetActive(true);
            cardView.Set(cardDatas[currentIndex]);
        }
    }
}
