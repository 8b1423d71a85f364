/*
 * Lays out a deck editor hand as a fan of card objects on an arc, kept sorted by cost and then
 * name. Children of this transform are the cards, and their sibling order matches the cards list,
 * so a child's index is its slot on the arc. Two dictionaries map the caller's card-list index to
 * each card's transform and data. Initialize must run before any other call, since it creates the
 * collections, loads the prefab and finds the canvas.
 */
using ClientMV.DeckEditor;
using EvtaRel.Data;
using DG.Tweening;
using IxmeZa;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Melvezo;
using dtmd.Utill;
using Sirenix.OdinInspector;

namespace ClientMV.UI
{
    public class DeckEditorHand : HandBase
    {
        /// <summary>
        /// Both add methods refuse a card and return false once the child count reaches this value.
        /// </summary>
        public static int MAX_CARD = 12;

        /// <summary>
        /// While true, UpdatePositions does nothing; each mutating method sets it and clears it on
        /// every exit.
        /// </summary>
        private bool updateLock;

        private List<CardElement> cards;
        private Dictionary<int, Transform> indexTransformDictionary;
        private Dictionary<int, CardElement> indexCardDictionary;

        private GameObject csPrefab;

        private float originalCenterAngle;

        private Canvas handCanvas;

        [SerializeField]
        private float addTweenDuration = 0.25f;

        [SerializeField]
        private Ease addTweenEase = Ease.OutCubic;

        /// <summary>
        /// 실제 핸드에 들어갈 카드 수
        /// </summary>
        public int NumHandCards
        {
            get
            {
                // Counts every child, including the inactive ones that AddCardAtInit creates.
                return transform.childCount;
            }
        }


        #region Initialize

        public void Initialize()
        {
            updateLock = true;

            cards = new List<CardElement>();
            indexTransformDictionary = new Dictionary<int, Transform>();
            indexCardDictionary = new Dictionary<int, CardElement>();

            csPrefab = BundleResources.Load<GameObject>("Prefabs/UI/Card/CARD_Hand");

            // Stored so that AlignToCenter can tween CenterAngle back to its inspector value.
            originalCenterAngle = CenterAngle;

            updateLock = false;

            handCanvas = gameObject.GetComponentInParent<Canvas>();
            
            HideHand();
        }

        #endregion

        #region Add / Remove Card

        public bool AddCardAtInit(CardElement card, int level, int cardListIdx)
        {
            if (NumHandCards >= MAX_CARD) return false;

            updateLock = true;

            // Computed before the new object exists, so it is a slot among the existing sorted
            // cards.
            int insertIndex = FindAddIndex(card);

            cards.Insert(insertIndex, card);

            // Instantiating before any positions are computed means NumHandCards already includes
            // the new card, so GetAngle spaces the fan for the new count; moving it to insertIndex
            // keeps sibling order equal to list order.
            GameObject newItem = Instantiate(csPrefab, transform);
            newItem.transform.SetSiblingIndex(insertIndex);
            newItem.AddComponent<RaycastTarget>();
            newItem.AddComponent<UGUIAssistant>().SetEventName("CardSprite");
            // Left inactive and without CardView data; every card is placed instantly, with no
            // tweens.
            newItem.SetActive(false);

            newItem.transform.localPosition = CalculatePosition(insertIndex);
            newItem.transform.localRotation = CalculateRotation(insertIndex);
            newItem.transform.localScale = new Vector3(CardSpriteScale, CardSpriteScale, 1f);

            // 다른 카드들은 이동
            for (int i = 0; i < NumHandCards; ++i)
            {
                if (i == insertIndex) continue;

                Transform other = transform.GetChild(i);
                other.transform.localPosition = CalculatePosition(i);
                other.transform.localRotation = CalculateRotation(i);
            }

            indexTransformDictionary[cardListIdx] = newItem.transform;
            indexCardDictionary[cardListIdx] = card;

            updateLock = false;

            return true;
        }

        public bool AddCard(CardElement card, int level, int cardListIdx)
        {
            if (NumHandCards >= MAX_CARD) return false;

            updateLock = true;

            int insertIndex = FindAddIndex(card);

            cards.Insert(insertIndex, card);

            GameObject newItem = Instantiate(csPrefab, transform);
            newItem.transform.SetSiblingIndex(insertIndex);
            newItem.AddComponent<RaycastTarget>();
            newItem.AddComponent<UGUIAssistant>().SetEventName("CardSprite");
            newItem.GetComponent<CardView>().Set(card.CardData, level, 0, false);


            newItem.transform.localPosition = CalculatePosition(insertIndex);
            // Starts turned 90 degrees about Y, edge-on, and the tween below turns it to its
            // resting rotation.
            newItem.transform.localRotation = CalculateRotation(insertIndex) * Quaternion.Euler(0f, 90f, 0f);
            newItem.transform.localScale = new Vector3(CardSpriteScale, CardSpriteScale, 1f);

            newItem.transform.DOLocalRotate(CalculateRotation(insertIndex).eulerAngles, addTweenDuration).SetEase(addTweenEase);

            // 다른 카드들은 이동
            for (int i = 0; i < NumHandCards; ++i)
            {
                if (i == insertIndex) continue;

                Transform other = transform.GetChild(i);
                // Existing cards slide to their new slots instead of snapping, since every slot
                // shifts when the count grows.
                other.transform.DOLocalMove(CalculatePosition(i), addTweenDuration).SetEase(addTweenEase);
                other.transform.DOLocalRotate(CalculateRotation(i).eulerAngles, addTweenDuration).SetEase(addTweenEase);
            }

            indexTransformDictionary[cardListIdx] = newItem.transform;
            indexCardDictionary[cardListIdx] = card;

            updateLock = false;

            return true;
        }

        public void RemoveCard(int index)
        {
            updateLock = true;

            // An unknown index is ignored, and the lock has to be cleared on this early exit or
            // UpdatePositions would stay disabled.
            if (!indexTransformDictionary.ContainsKey(index))
            {
                updateLock = false;
                return;
            }

            Transform tr = indexTransformDictionary[index];
            indexTransformDictionary.Remove(index);

            // Detaching first matters because Destroy is deferred to the end of the frame;
            // otherwise NumHandCards would still count the card and the relayout below would leave
            // a slot for it.
            tr.SetParent(null);
            Destroy(tr.gameObject);

            CardElement card = indexCardDictionary[index];
            cards.Remove(card);

            indexCardDictionary.Remove(index);

            // Remaining children close the gap by tweening to slots computed for the reduced
            // count.
            for (int i = 0; i < NumHandCards; ++i)
            {
                Transform other = transform.GetChild(i);
                other.transform.DOLocalMove(CalculatePosition(i), addTweenDuration).SetEase(addTweenEase);
                other.transform.DOLocalRotate(CalculateRotation(i).eulerAngles, addTweenDuration).SetEase(addTweenEase);
            }

            updateLock = false;
        }

        #endregion


        public void ResetHand()
        {
            updateLock = true;

            foreach(var kv in indexTransformDictionary)
            {
                Transform tr = kv.Value;

                tr.SetParent(null);
                Destroy(tr.gameObject);
            }
            indexTransformDictionary = new Dictionary<int, Transform>();

            cards = new List<CardElement>();
            indexCardDictionary = new Dictionary<int, CardElement>();


            updateLock = false;
        }

        public void UpdateCardSpriteView(int index, CardElement card, int level)
        {
            CardView cardView = null;

            // A linear scan for the key; if the index is not tracked, nothing is updated.
            foreach (var kv in indexTransformDictionary)
            {
                if (kv.Key == index)
                {
                    cardView = kv.Value.gameObject.GetComponent<CardView>();
                    break;
                }
            }

            if (cardView != null)
            {
                cardView.Set(card.CardData, level, 0, false);
            }
        }

        public int GetCardListIdx(Transform tr)
        {
            // Returns -1 when the transform is not a tracked card.
            int index = -1;
            foreach (var kv in indexTransformDictionary)
            {
                if (kv.Value == tr)
                {
                    index = kv.Key;
                    break;
                }
            }
            return index;
        }

        public List<string> GetDeckList()
        {
            return cards.Select(card => card.CardData.name).ToList();
        }

        public void AlignToCenter()
        {
            // Each tween step writes CenterAngle and snaps every card to its new slot, so the
            // cards follow the angle frame by frame.
            DOTween.To(() => CenterAngle, t =>
            {
                CenterAngle = t;
                UpdatePositions();
            }, originalCenterAngle, addTweenDuration).SetEase(addTweenEase);
        }


        #region Calculate Positioning

        public override void UpdatePositions()
        {
            if (updateLock) return;

            for (int i = 0; i < NumHandCards; ++i)
            {
                Transform child = transform.GetChild(i);
                child.localPosition = CalculatePosition(i);
                child.localRotation = CalculateRotation(i);
                child.localScale = new Vector3(CardSpriteScale, CardSpriteScale, 1f);
            }
        }

        public override Vector3 CalculatePosition(int index)
        {
            // 중앙 각도를 구하고
            float centerAngle = GetAngle(index);

            // 각도와 radius, center point/angle and index

            float x = CenterX;
            float y = CenterY;

            // Angle 0 lies straight above the center point, and positive angles move right; with
            // Radius 100 and angle 30, the card sits at CenterX + 50, CenterY + 86.6.
            x += Radius * Mathf.Sin(centerAngle * Mathf.Deg2Rad);
            y += Radius * Mathf.Cos(centerAngle * Mathf.Deg2Rad);

            // 카드 겹침 문제를 해결하고자 아래쪽으로 쌓임
            return new Vector3(x, y, -index);
        }

        public override Quaternion CalculateRotation(int index)
        {
            // Negated so that a card right of center tilts clockwise, keeping its top pointing
            // away from the arc's center.
            float centerAngle = -GetAngle(index);

            return Quaternion.Euler(0f, 0f, centerAngle);
        }

        private float GetAngle(int index)
        {
            // Spacing is HandAngleMax divided by the count, capped at GapMaxAngle, and indices are
            // offset so the middle lands on CenterAngle; HandAngleMax 60, GapMaxAngle 8 and five
            // cards give spacing min(12, 8) = 8, putting index 0 at CenterAngle - 16.
            return Mathf.Min(HandAngleMax / NumHandCards, GapMaxAngle) * (index - (NumHandCards - 1) / 2f) + CenterAngle;
        }


        // insert할 index
        private int FindAddIndex(CardElement card)
        {
            CardData cardData = card.CardData;

            int index = 0;
            for (int i = 0; i < cards.Count; ++i)
            {
                var otherCardData = cards[i].CardData;

                // A card goes before the first card with a higher cost, or with equal cost and a
                // later name ignoring case, so exact ties go after existing ones; costs 1, 3 "A",
                // 3 "C" and a new 3 "B" give index 2.
                if (cardData.cost < otherCardData.cost || (cardData.cost == otherCardData.cost && string.Compare(cardData.name, otherCardData.name, true) < 0))
                    break;

                index++;
            }

            return index;
        }

        #endregion

        #region Ready When Push Button

        public void ShowHand()
        {
            // Relies on handCanvas from Initialize and toggles the whole parent canvas object, not
            // only this hand.
            handCanvas.gameObject.SetActive(true);
        }

        public void HideHand()
        {
            handCanvas.gameObject.SetActive(false);
        }

        #endregion
    }
}
