/*
 * Keeps one player's pile of used cards as a stack of card objects spaced along local Z and
 * updates it from presentation messages. Each handler ignores messages for the other player by
 * comparing the card owner or player number with the player set in Initialize. Cards arrive either
 * freshly created and dropped onto the top (AddUsedCard) or flown in from an existing object
 * (Move); both append a holder pairing the object with its card ID to cardGOList, whose order
 * matches stack height. Removing one card restacks the rest, while clearing pops the bottom card
 * one tween at a time.
 */
using System.Collections.Generic;
using EvtaRel;
using EvtaRel.Data;
using static ClientMV.Data.DB;
using ClientMV.DuelScene;
using ClientMV.Sound;
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using Melvezo;
using ClientMV.Presentation;
using IxmeZa;

namespace ClientMV.DuelScene
{
    public partial class UsedZone : MonoBehaviour
    {
        //
        // Properties
        // 

        // 프로퍼티
        private DuelModule DuelModule
        {
            get
            {
                // Looked up once and then cached in duelModule.
                if (duelModule == null) duelModule = GameSystem.FindModule<DuelModule>();
                return duelModule;
            }
        }

        /// <summary>
        /// Includes cards still flying in from Move, since their holder is added before the tween
        /// ends.
        /// </summary>
        public int Count => cardGOList.Count;

        //
        // Methods
        //

        // 멤버 변수 초기화 및 핸들러 초기화
        public void Initialize(PlayerNo playerNo)
        {
            // Must run before any message arrives, because every handler reads player and
            // cardGOList.
            player = playerNo;
            cardGOList = new List<UsedZoneHolder>();
            Handlers.Add(this);
        }

        [Handler]
        void OnHandlePresentation(AddCardToUsedZoneMessage msg)
        {
            // The owner comes from the duel state rather than the message, so a zone acts only for
            // its own player's cards.
            var owner = DuelModule.Duel.GetCardOwner(msg.CardID);
            if (player == owner)
            {
                AddUsedCard(msg.CardID);
            }          
        }

        [Handler]
        void OnHandlePresentation(RemoveUsedZoneCardMessage msg)
        {
            var owner = DuelModule.Duel.GetCardOwner(msg.CardID);
            if (player == owner)
            {
                RemoveUsedCard(msg.CardID);
            }
        }

        [Handler]
        void OnHandlePresentation(ClearUsedZoneMessage msg)
        {
            if (player == msg.Player) { RemoveUsedCards(); }
        }

        [Handler]
        bool OnHandlePresentation(CountCardInUsedZoneQuery msg)
        {
            // Returning true marks the query as answered here; the other player's zone returns
            // false and leaves Output unchanged.
            if (player == msg.Player)
            {
                msg.Output = Count;
                return true;
            }

            return false;
        }

        [Handler]
        void OnHandlePresentation(MoveToUsedZoneMessage msg)
        {
           if(player == msg.PlayerNo)
            {
                Move(msg.CardObject, msg.TargetIndex, msg.CardID);
            }
        }

        public void AddUsedCard(int cardID)
        {
            // The card description supplies the name used to fetch CardData and the level shown on
            // the view.
            var card  = DuelModule.Duel.FindCardDesc(cardID);
            
            GameObject cardObj = Instantiate(cardSprite, gameObject.transform);
            CardView cardView = cardObj.GetComponent<CardView>();
            CardData cardData = CardDataRepository.GetCardData(card.Name);
            cardView.Set(cardData, card.Level);
            SoundModule.PlaySoundGroup("Card_Gotolibrary");
            // Drop runs before the holder is appended so it uses the old count as the new card's
            // stack index; with 3 cards and offset 0.1 it lands at Z 0.3.
            Drop(cardObj);
            var holder = new UsedZoneHolder { Object = cardObj, CardID = cardID };
            cardGOList.Add(holder);
        }

        //카드 id로 파라미터 수정
        private void RemoveUsedCard(int cardID)
        {
            // If several holders share the ID, the loop keeps the last match, which is the highest
            // card in the stack.
            UsedZoneHolder remTarget = null;
            foreach (UsedZoneHolder uzh in cardGOList)
            {
                if(uzh.CardID == cardID)
                {
                    remTarget = uzh;
                }
            }

            if(remTarget != null)
            {
                var remObj = remTarget.Object;
                cardGOList.Remove(remTarget);

                Sequence sq = DOTween.Sequence();
                // The restack time is split over the remaining cards, e.g. removeTweenDuration 1
                // with 4 cards left gives 0.25 per tween.
                float duration = removeTweenDuration / cardGOList.Count;

                Destroy(remObj);

                // Every remaining card moves to offset times its new index, so cards above the
                // removed one drop by one slot and those below stay put.
                for (int i = 0; i < cardGOList.Count; i++)
                {
                    var cardObj = cardGOList[i].Object;
                    sq.Join(cardObj.transform.DOLocalMoveZ(offset * i , duration).SetEase(removeEase));
                }
                Holder.Add(sq);
            }
        }

        /// 
        /// 회수존 비우기
        /// 
        public void RemoveUsedCards()
        {
            // The step duration is computed once from the count at the start and reused for every
            // recursive step.
            RemoveRecursive(removeTweenDuration / cardGOList.Count);
        }

        /// 
        /// 회수존으로 카드 이동
        /// 
        public void Move(GameObject obj, int index, int cardID)
        {
            // card is the object being moved, while cardTr is its CardView child, which is the
            // part that ends up in this zone.
            var card= obj.transform;
            CardView cardView = obj.GetComponentInChildren<CardView>();
            GameObject cardObj = cardView.gameObject;
            var cardTr = cardObj.transform;

            SoundModule.PlaySoundGroup("Card_Gotolibrary");

            Vector3 destPos = new Vector3(0, 0, offset * index);
            Vector3 destScale = new Vector3(scale, scale, scale);

            // A throwaway clone set at the stack slot under this zone and then reparented to the
            // card's current parent keeps its world pose, which converts the target position,
            // rotation and scale into the card's own local space.
            GameObject test = Instantiate(obj, gameObject.transform);
            test.transform.localPosition = destPos;
            test.transform.localRotation = Quaternion.identity;
            test.transform.localScale = destScale;
            test.transform.SetParent(card.parent);
            var localPos = test.transform.localPosition;
            // Back-side cards get an extra 180 degree turn about Y added to the target rotation.
            var localRot = test.transform.localRotation * (cardView.IsBackSide ?  Quaternion.Euler(0, 180, 0) : Quaternion.identity);
            var localScale = test.transform.localScale; 
            Destroy(test);
            
            Sequence sequence = DOTween.Sequence();
            sequence.AppendIntervalFix(0f);
            // Clears grayscale and glow at the start of the sequence, before the joined tweens
            // play.
            sequence.AppendCallbackFix(() => {
                cardView.IsGrayscale = false;
                cardView.VisibleGlow = false;
            });
            // The joined tweens run in parallel, each axis with its own duration, ease and delay.
            sequence.Join(card.DOLocalMoveX(localPos.x, moveTweenDuration.x).SetEase(moveEaseX).SetDelay(moveTweenDelay.x));
            sequence.Join(card.DOLocalMoveY(localPos.y, moveTweenDuration.y).SetEase(moveEaseY).SetDelay(moveTweenDelay.y));
            sequence.Join(card.DOLocalMoveZ(localPos.z, moveTweenDuration.z).SetEase(moveEaseZ).SetDelay(moveTweenDelay.z));
            sequence.Join(card.DOScale(localScale, scaleDuration).SetEase(scaleEase).SetDelay(scaleDelay));
            sequence.Join(card.DOLocalRotate(localRot.eulerAngles, rotationTweenDuration).SetEase(rotationEase).SetDelay(rotationDelay));

            // Card Flip
            if (cardView.IsBackSide)
            {
                // The flip adds -180 degrees about local Y to the CardView child, on top of the
                // outer card's rotation.
                sequence.Join(cardTr.DOLocalRotate(new Vector3(0, -180, 0), flipDuration, RotateMode.LocalAxisAdd).SetEase(flipEase).SetDelay(flipDelay));
            }

            sequence.OnComplete(() =>
            {
                // The CardView child is moved into this zone at sibling position index, then the
                // hand module despawns it by name and the outer object is destroyed.
                cardTr.SetParent(transform);
                cardTr.SetSiblingIndex(index);
                GameSystem.FindModule<MyPlayerHandModule>().DespawnCard(cardObj.name, cardView);
                Destroy(obj);
            });

            Holder.Add(sequence);
            sequence.Play();
            // Added right away, so the next Drop or Move already counts this card in the stack.
            var holder = new UsedZoneHolder { Object = cardObj, CardID = cardID };
            cardGOList.Add(holder);
        }

         private void Drop(GameObject obj)
         {
            // hight is the stack index times offset; the card starts startHeight above it and
            // tweens down into place.
            float hight = offset * cardGOList.Count;
            obj.transform.localScale = new Vector3(scale, scale, 0);
            obj.transform.localRotation = Quaternion.identity;
            obj.transform.localPosition = new Vector3(0, 0, startHeight + hight);
            var tweener = obj.transform.DOLocalMoveZ(hight, dropTweenDuration);
            
            tweener.SetEase(dropEase);
            Holder.Add(tweener);
         }

        private void RemoveRecursive(float duration)
        {
            // Ends the chain once every card has been taken out.
            if (cardGOList.Count <= 0) return;
            // The bottom card leaves the list, every remaining card shifts down one offset, and
            // only when that tween completes is the removed object destroyed and the next step
            // started, so cards leave one after another.
            UsedZoneHolder remTarget = cardGOList[0];
            cardGOList.RemoveAt(0);
            Sequence sequence = DOTween.Sequence();
            foreach (UsedZoneHolder uzh in cardGOList)
            {
                var cardObj = uzh.Object;
                float z = cardObj.transform.localPosition.z;
                sequence.Join(cardObj.transform.DOLocalMoveZ(z - offset, duration).SetEase(removeEase));
            }
            sequence.OnComplete(
                () =>
                {
                    Destroy(remTarget.Object);
                    RemoveRecursive(duration);
                });
            Holder.Add(sequence);
        }

        //
        // Holders
        //

        private class UsedZoneHolder
        {
            /// <summary>
            /// Card object that sits in the stack.
            /// </summary>
            public GameObject Object;
            /// <summary>
            /// ID used to match remove messages to this card.
            /// </summary>
            public int CardID;
        }
    }
}
