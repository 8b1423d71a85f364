/*
 * Lays out deck-editor hand cards as a fan along a circular arc. Each child transform of this
 * object is one card, and its slot comes from its child index and the current child count. Cards
 * are inserted in order of cost, then name ignoring case, and the same position is used in the
 * cards list and the sibling order. Two dictionaries keyed by the caller's card-list index lead to
 * the card's transform and its CardElement, and removal, lookup and view refresh go through them.
 * Initialize must run before any other member, because it creates the collections, loads the card
 * prefab and finds the canvas.
 */
using ClientMV.DeckEditor;
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using IxmeZa;
using Melvezo;

namespace ClientMV.UI
{
    public class DeckEditorHand : HandBase
    {
        /// <summary>
        /// Upper limit on hand size, checked by both add methods against the current child count.
        /// </summary>
        public static readonly int MAX_CARD = 12;

        private GameObject csPrefab;

        /// <summary>
        /// Every child counts as a card, and this count sets both the gap and the centring in
        /// GetAngle.
        /// </summary>
        public int NumHandCards { get { return transform.childCount; } }

        [SerializeField]
        private float addTweenDuration = 0.25f;
        [SerializeField]
        private Ease addTweenEase = Ease.OutCubic;

        #region 카드 인식 업데이트
        /// <summary>
        /// Found in the parents by Initialize, and ShowHand and HideHand toggle its GameObject.
        /// </summary>
        Canvas handCanvas;

        /// <summary>
        /// Kept in the same order as the card children, so GetDeckList returns names in hand order.
        /// </summary>
        List<CardElement> cards;

        /// <summary>
        /// Keys are the caller's card-list indices, not positions in the hand, and they stay stable
        /// while cards shift around the fan.
        /// </summary>
        Dictionary<int, Transform> indexTransformDictionary;
        Dictionary<int, CardElement> indexCardDictionary;

        /// <summary>
        /// Set to true for the length of each change to the hand and cleared afterwards; while it
        /// is true, UpdatePositions returns without moving anything.
        /// </summary>
        bool updateLock = false;
        #endregion

        public void Initialize()
        {
            updateLock = true;
            cards = new List<CardElement>();

            indexTransformDictionary = new Dictionary<int, Transform>();
            indexCardDictionary = new Dictionary<int, CardElement>();

            csPrefab = IxmeZa.BundleResources.Load<GameObject>("Prefabs/UI/Card/CARD_Hand");

            // Keeps the serialized starting angle so AlignToCenter can tween CenterAngle back to
            // it after it has changed.
            originalCenterAngle = CenterAngle;
            updateLock = false;

            handCanvas = gameObject.GetComponentInParent<Canvas>();

            HideHand();
        }

        /// <summary>
        /// Adds a card that snaps into place with no tween and stays inactive, and it does not set
        /// the card's CardView. Returns false, changing nothing, once MAX_CARD cards are held.
        /// </summary>
        public bool AddCardAtInit(CardElement card, int level, int cardListIdx)
        {
            if (NumHandCards >= MAX_CARD)
            {
                return false;
            }

            updateLock = true;

            // Sorted position for the new card, for example 1 when a cost-3 "A" is added to costs
            // and names [1 X, 3 B, 5 C].
            int index = FindAddIndex(card);
            cards.Insert(index, card);

            GameObject obj = Instantiate(csPrefab, transform);
            // Matches the sibling index to the list position, so that GetChild(i) and
            // CalculatePosition(i) describe the same card.
            obj.transform.SetSiblingIndex(index);
            obj.AddComponent<RaycastTarget>();
            obj.AddComponent<UGUIAssistant>().SetEventName("CardSprite");
            obj.SetActive(false);
            obj.transform.localPosition = CalculatePosition(index);
            obj.transform.localRotation = CalculateRotation(index);
            obj.transform.localScale = new Vector3(CardSpriteScale, CardSpriteScale, 1);

            // Adding a card changes the count, and with it every card's angle, so each other card
            // is moved to its new slot.
            for (int i = 0; i < NumHandCards; ++i)
            {
                if (i == index)
                {
                    continue;
                }
                Transform otherCard = transform.GetChild(i);
                otherCard.transform.localPosition = CalculatePosition(i);
                otherCard.transform.localRotation = CalculateRotation(i);
            }

            // If a cardListIdx is used again, its earlier mapping in both dictionaries is
            // replaced.
            indexTransformDictionary[cardListIdx] = obj.transform;
            indexCardDictionary[cardListIdx] = card;

            updateLock = false;

            return true;
        }

        /// <summary>
        /// Animated version of AddCardAtInit that also fills the CardView with the card data and
        /// level. The new card starts turned on Y, and the others slide to their new slots over
        /// addTweenDuration.
        /// </summary>
        public bool AddCard(CardElement card, int level, int cardListIdx)
        {
            if (NumHandCards >= MAX_CARD)
            {
                return false;
            }

            updateLock = true;

            int index = FindAddIndex(card);
            cards.Insert(index, card);

            GameObject obj = Instantiate(csPrefab, transform);
            obj.transform.SetSiblingIndex(index);
            obj.AddComponent<RaycastTarget>();
            obj.AddComponent<UGUIAssistant>().SetEventName("CardSprite");
            var cardview = obj.GetComponent<CardView>();
            cardview.Set(card.CardData, level);
            obj.transform.localPosition = CalculatePosition(index);
            // Turning the card 90 degrees on Y puts it edge-on, so the tween below looks like a
            // flip into view.
            obj.transform.localRotation = CalculateRotation(index) * Quaternion.Euler(0, 90, 0);
            obj.transform.localScale = new Vector3(CardSpriteScale, CardSpriteScale, 1);
            obj.transform.DOLocalRotate(CalculateRotation(index).eulerAngles, addTweenDuration).SetEase(addTweenEase);

            for (int i = 0; i < NumHandCards; ++i)
            {
                if (i == index)
                {
                    continue;
                }
                Transform otherCard = transform.GetChild(i);
                otherCard.transform.DOLocalMove(CalculatePosition(i), addTweenDuration).SetEase(addTweenEase);
                otherCard.transform.DOLocalRotate(CalculateRotation(i).eulerAngles, addTweenDuration).SetEase(addTweenEase);
            }

            indexTransformDictionary[cardListIdx] = obj.transform;
            indexCardDictionary[cardListIdx] = card;
            updateLock = false;

            return true;
        }

        /// <summary>
        /// The index is the cardListIdx key, not a hand position; an unknown key returns with
        /// nothing changed.
        /// </summary>
        public void RemoveCard(int index)
        {
            updateLock = true;
            if (!indexTransformDictionary.ContainsKey(index))
            {
                updateLock = false;
                return;
            }
            Transform targetTr = indexTransformDictionary[index];

            indexTransformDictionary.Remove(index);
            // Unity's Destroy is deferred to the end of the frame, so the card is first detached,
            // which makes childCount and GetChild in the loop below leave it out.
            targetTr.SetParent(null);
            Destroy(targetTr.gameObject);

            CardElement card = indexCardDictionary[index];
            // List.Remove drops the first matching entry in the sorted list.
            cards.Remove(card);
            indexCardDictionary.Remove(index);

            for (int i = 0; i < NumHandCards; ++i)
            {
                Transform otherCard = transform.GetChild(i);
                otherCard.transform.DOLocalMove(CalculatePosition(i), addTweenDuration).SetEase(addTweenEase);
                otherCard.transform.DOLocalRotate(CalculateRotation(i).eulerAngles, addTweenDuration).SetEase(addTweenEase);
            }

            updateLock = false;
        }


        /// <summary>
        /// Destroys each card object that the dictionary tracks, then starts over with empty
        /// collections.
        /// </summary>
        public void ResetHand()
        {
            updateLock = true;

            foreach (KeyValuePair<int, Transform> tr in indexTransformDictionary)
            {
                Transform card = tr.Value;
                card.SetParent(null);
                Destroy(card.gameObject);
            }
            indexTransformDictionary = new Dictionary<int, Transform>();

            cards = new List<CardElement>();
            indexCardDictionary = new Dictionary<int, CardElement>();
            updateLock = false;
        }

        /// <summary>
        /// Finds the transform stored under this cardListIdx and sets its CardView; an unknown
        /// index does nothing.
        /// </summary>
        public void UpdateCardSpriteView(int index, CardElement card, int level)
        {
            CardView currentObj = null;

            foreach (KeyValuePair<int, Transform> indexDic in indexTransformDictionary)
            {
                if (indexDic.Key != index)
                {
                    continue;
                }

                currentObj = indexDic.Value.gameObject.GetComponent<CardView>();
                break;
            }

            if (currentObj != null)
            {
                currentObj.Set(card.CardData, level);
            }
        }
        #region CARDLIST IDX 가져오기
        /// <summary>
        /// Reverse lookup from a card transform to its cardListIdx, returning -1 when the transform
        /// is not in the dictionary.
        /// </summary>
        public int GetCardListIdx(Transform tr)
        {
            int idx = -1;

            foreach (KeyValuePair<int, Transform> indexDic in indexTransformDictionary)
            {
                if (indexDic.Value != tr)
                {
                    continue;
                }

                idx = indexDic.Key;

                break;
            }
            return idx;
        }
        #endregion
        public List<string> GetDeckList()
        {
            return cards.Select(card => card.CardData.name).ToList();
        }

        #region CenterAngle
        /// <summary>
        /// Tweens CenterAngle from its current value back to originalCenterAngle, and calls
        /// UpdatePositions on each step so the fan rotates as one.
        /// </summary>
        public void AlignToCenter()
        {
            DOTween.To(() => CenterAngle, (t) => { CenterAngle = t; UpdatePositions(); }, originalCenterAngle, addTweenDuration).SetEase(addTweenEase);
        }
        #endregion

        #region centAngleReset
        float originalCenterAngle;
        #endregion

        #region 카드 인식 업데이트

        #region 계산

        /// <summary>
        /// Snaps every child to its slot with no tween, using the current CenterAngle and count.
        /// </summary>
        public override void UpdatePositions()
        {
            if (updateLock)
            {
                return;
            }

            for (int i = 0; i < NumHandCards; ++i)
            {
                Transform card = transform.GetChild(i);
                card.localPosition = CalculatePosition(i);
                card.localRotation = CalculateRotation(i);
                card.localScale = new Vector3(CardSpriteScale, CardSpriteScale, 1);
            }
        }

        /// <summary>
        /// Places the card on a circle of Radius around (CenterX, CenterY), with the angle measured
        /// clockwise from +Y. At 0 degrees the card sits at (cx, cy+R), and at the default 270 it
        /// sits at (cx-R, cy). Each later index is given a z one unit more negative.
        /// </summary>
        public override Vector3 CalculatePosition(int index)
        {
            float angle = GetAngle(index);

            float x = CenterX;
            float y = CenterY;
            x += Radius * Mathf.Sin(angle * Mathf.Deg2Rad);
            y += Radius * Mathf.Cos(angle * Mathf.Deg2Rad);

            return new Vector3(x, y, -index);
        }

        /// <summary>
        /// Rotating by the negative angle about Z turns the card's top away from the circle's
        /// centre; at 90 degrees the card sits to the right and its top points right.
        /// </summary>
        public override Quaternion CalculateRotation(int index)
        {
            return Quaternion.Euler(0, 0, -GetAngle(index));
        }


        /// <summary>
        /// index번째 카드의 각도를 구함
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        private float GetAngle(int index)
        {
            // Spreads HandAngleMax over the cards but caps each step at GapMaxAngle, then centres
            // the run on CenterAngle. With the defaults (360, 3) and 5 cards, gap = min(72, 3) =
            // 3, which gives offsets -6, -3, 0, 3 and 6 for indices 0 to 4.
            float gap = Mathf.Min(HandAngleMax / NumHandCards, GapMaxAngle);
            float angle = gap * (index - ((NumHandCards - 1) / 2f));
            return angle + CenterAngle;
        }

        #endregion

        /// <summary>
        /// Walks the sorted list and stops at the first card that has a higher cost, or the same
        /// cost with a later name ignoring case. Cards with an equal cost and name come before the
        /// new one.
        /// </summary>
        private int FindAddIndex(CardElement card)
        {
            var cardData = card.CardData;
            int index = 0;
            for (int i = 0; i < cards.Count; ++i)
            {
                var handCardData = cards[i].CardData;
                if (cardData.cost < handCardData.cost)
                {
                    break;
                }
                if (cardData.cost == handCardData.cost && string.Compare(cardData.name, handCardData.name, true) < 0)
                {
                    break;
                }
                ++index;
            }
            return index;
        }

        /// <summary>
        /// Needs the handCanvas that Initialize found.
        /// </summary>
        public void ShowHand()
        {
            handCanvas.gameObject.SetActive(true);
        }

        public void HideHand()
        {
            handCanvas.gameObject.SetActive(false);
        }
        #endregion
    }


    #region 핸드의 본체(부모)
    /// <summary>
    /// Holds the serialized arc settings shared by hand layouts, while subclasses decide how each
    /// index maps to a position and rotation.
    /// </summary>
    public abstract class HandBase : MonoBehaviour
    {
        [SerializeField]
        private float radius = 200.0f;
        public float Radius { get { return radius; } }

        [SerializeField]
        private float centerAngle = 270.0f;
        /// <summary>
        /// Settable so that a tween such as AlignToCenter can swing the whole fan.
        /// </summary>
        public float CenterAngle { get { return centerAngle; } set { centerAngle = value; } }

        /// <summary>
        /// Total spread shared among the cards before GapMaxAngle caps each step.
        /// </summary>
        [SerializeField]
        private float handAngleMax = 360.0f;
        public float HandAngleMax { get { return handAngleMax; } }

        [SerializeField]
        private float gapMaxAngle = 3.0f;
        public float GapMaxAngle { get { return gapMaxAngle; } }

        [SerializeField]
        private float centerX;
        [SerializeField]
        private float centerY;
        public float CenterX { get { return centerX; } }
        public float CenterY { get { return centerY; } }

        [SerializeField]
        private float cardSpriteScale = 0.6f;
        public float CardSpriteScale { get { return cardSpriteScale; } }

        public abstract void UpdatePositions();

        public abstract Vector3 CalculatePosition(int index);

        public abstract Quaternion CalculateRotation(int index);
    }
    #endregion
}
