/*
 * Presents the drawn cards one at a time. Only the current card exists as an item; the rest wait
 * as data in notCreatedCardDataList and are created one by one as the user advances. A click opens
 * the current card at double speed, or, once the card is open, brings in the next one. A leftward
 * drag longer than a quarter of the screen also advances, and any other drag goes through
 * MoveCurrentCardToOrigin. A counter shows the position out of the total, and a click on an open
 * card with no data left invokes OnComplete.
 */
using ClientMV.Presentation;
using ClientMV.Sound;
using EvtaRel;
using EvtaRel.Data;
using Melvezo;
using DG.Tweening;
using IxmeZa;
using System.Collections.Generic;
using UnityEngine;

namespace ClientMV.UI.Shop
{
    internal class RandomBoxPresentationTypeB : RandomBoxPresentationBase
    {
        /// <summary>
        /// Card data not yet turned into items, consumed from the front by GetNextCardData.
        /// Initialize takes the first entry, so after setup the list holds one fewer than the drawn
        /// cards.
        /// </summary>
        List<CardData> notCreatedCardDataList;

        /// <summary>
        /// 1-based number of the card being shown. It goes up by one on each advance and is
        /// displayed against totalCardCount.
        /// </summary>
        int currentCardCount; // 순서
        int totalCardCount; // 총

        /// <summary>
        /// nextCard is non-null only during an advance, from its creation until the delayed
        /// callback makes it the current card.
        /// </summary>
        RandomBoxItemController currentCard;
        RandomBoxItemController nextCard;

        public RandomBoxPresentationTypeB(RandomBoxComponent root, RandomBoxPresentationData data) 
            : base(root, data)
        {
        }

        public override void Initialize(List<string> cardList)
        {
            currentCardCount = 1;
            totalCardCount = cardList.Count;
            SetCardCount(currentCardCount);

            notCreatedCardDataList = GetCardDatas(cardList);

            // A single-card draw shows no counter.
            if (cardList.Count != 1)
            {
                Root.CardCountText.SetActive(true);
            }

            CardData cardData = GetNextCardData();
            currentCard = CreateItem(cardData);

            InputLockCount = 0;
            HideUpgradeIndicators();
            SetShareButtonActive(false);
        }

        public override void Clear()
        {
            base.PreClear();

            ClearCardAnchor(currentCard);
            ClearCardAnchor(nextCard);

            base.PostClear();
        }

        
        public override RandomBoxItemController GetCurrentItem()
        {
            return currentCard;
        }

        public override void PlayAppear()
        {
            RandomBoxItemController item = currentCard;

            // Places the card at slot 0 of a five-slot layout, the same layout the advance uses.
            // Input is unlocked at once rather than after the move, and the loop playlist starts
            // with a 7 s fade override once the move ends.
            Vector3 targetPosition = item.InitializePosition(0, 0, 5);
            Tweener tweener = item.transform.DOLocalMove(targetPosition, Data.CardMoveDuration).OnComplete(()=> 
            {
                SoundModule.PlayPlaylistWithFadeOverride(Playlist.RandomBoxLoop, 7f);
            });
            
            item.Canvas.sortingOrder = 5;
            SetInputLock(false);

            TweenKeeper.Add(tweener);
        }

        public override void OnSkip()
        {
            // Skipping only hides the counter; this class starts no intro timeline that would need
            // stopping.
            Root.CardCountText.SetActive(false);
        }

        public override bool IsClickable()
        {
            return currentCard != null;
        }

        public override void OnClickScreen()
        {
            currentCard.SetPushed(false);

            // Opening runs at time scale 2. The next click on the open card either advances or, if
            // no data remains, completes.
            if (!currentCard.IsOpen)
            {
                OpenCardFast(2);
            }
            else
            {
                if (notCreatedCardDataList.Count == 0)
                {
                    OnComplete?.Invoke();
                    return;
                }

                MoveToNextNotCreatedList();
            }
        }

        public override void OnDown()
        {
            currentCard.SetPushed(true);
        }

        public override void OnDrag(Vector2 origin, Vector2 delta)
        {
            EndPosition = origin + delta;

            MoveXDistance = StartPosition.x - EndPosition.x;
            MoveYDistance = -(StartPosition.y - EndPosition.y) / 3f;

            // Only the current card follows the drag. It turns by half the drag angle and takes
            // the vertical offset directly.
            float angle = DistanceToAngle(MoveXDistance) / 2;
            Vector3 targetPosition = currentCard.CalculatePosition(currentCard.CurrentAngle - angle);
            targetPosition = targetPosition.OverrideY(MoveYDistance);

            currentCard.transform.localPosition = targetPosition;
        }

        public override void OnDragRelease()
        {
            float angle = DistanceToAngle(MoveXDistance);
            currentCard.CurrentAngle = currentCard.CurrentAngle - angle;

            // A zero distance gives 0/0 = NaN, which compares false and yields -1.
            int sign = (MoveXDistance / Mathf.Abs(MoveXDistance) > 0) ? 1 : -1;

            bool withinRange = Mathf.Abs(MoveXDistance) > (Screen.width / 4f);
            // Advances only when all of these hold: the card is open, the drag goes leftward (sign
            // 1) and is longer than a quarter of the screen width, data is still left, and there
            // is no input lock. A rightward drag never goes back, because earlier cards have
            // already been despawned.
            if (currentCard.IsOpen && withinRange && notCreatedCardDataList.Count != 0 && sign == 1 && InputLockCount < 1)
            {
                MoveToNextNotCreatedList();
                PlayBackgroundEffect(sign);
            }
            else
            {
                MoveCurrentCardToOrigin();
            }
        }

        /// <summary>
        /// Rotates the card by zero steps, starting from the dragged height. Input stays locked for
        /// the card move duration plus 0.1 s.
        /// </summary>
        private void MoveCurrentCardToOrigin()
        {
            SetInputLock(true);
            currentCard.Rotate(0, true, MoveYDistance);

            Sequence sequence = DOVirtualEx.DelayedCallFix(Data.CardMoveDuration + 0.1f, () =>
            {
                SetInputLock(false);
            });
            TweenKeeper.Add(sequence);

            SoundModule.PlaySoundGroup("UI_Deck_Cardslot_RollOver", 1.0f);
        }

        /// <summary>
        /// Removes and returns the first pending entry. Reading index 0 of an empty list throws, so
        /// OnClickScreen and OnDragRelease check the count first.
        /// </summary>
        private CardData GetNextCardData()
        {
            CardData cardData = notCreatedCardDataList[0];
            notCreatedCardDataList.RemoveAt(0);

            return cardData;
        }

        private void SetCardCount(int opened)
        {
            Root.SetCardCountText(opened, totalCardCount);
        }

        /// <summary>
        /// Creates the next card, places the current card at slot 0 and the new one at slot 1 of a
        /// five-slot layout, and rotates both one step. After the move duration plus 0.1 s, the new
        /// card gets sorting order 5, the old card is cleared and returned to the pool, and
        /// nextCard becomes currentCard. The counter updates right away, for example from 2 to 3.
        /// </summary>
        private void MoveToNextNotCreatedList()
        {
            SetInputLock(true);

            HideUpgradeIndicators();
            SetShareButtonActive(false);

            CardData cardData = GetNextCardData();
            nextCard = CreateItem(cardData);
            ShuffleAnimationElaspedTime(nextCard);

            currentCard.InitializePosition(0, 0, 5);
            nextCard.InitializePosition(1, 0, 5);

            currentCard.Rotate(1, true);
            nextCard.Rotate(1, true);

            Sequence sequence = DOVirtualEx.DelayedCallFix(Data.CardMoveDuration + 0.1f, () =>
            {
                SetInputLock(false);
                nextCard.Canvas.sortingOrder = 5;

                currentCard.Clear();
                EffectPrefabPool.Despawn(currentCard);

                currentCard = nextCard;
                nextCard = null;
            });
            TweenKeeper.Add(sequence);

            SoundModule.PlaySoundGroup("UI_Deck_Cardslot_RollOver", 1.0f);
            SetCardCount(++currentCardCount);
        }

        /// <summary>
        /// Marks the card open, then scales both the open timeline and the rarity effect by
        /// timeScale. The timeline goes back to scale 1 when it completes. If no data remains at
        /// that point, the exit button replaces the open-all button and the counter is hidden.
        /// </summary>
        private void OpenCardFast(float timeScale)
        {
            SetInputLock(true);

            currentCard.IsOpen = true;
            var timeline = PlayCardOpen(currentCard);

            timeline.SetTimeScale(timeScale);
            timeline.SetOnComplete(delegate ()
            {
                SetInputLock(false);

                if (notCreatedCardDataList.Count == 0)
                {
                    Root.ExitButton.SetActive(true);
                    Root.OpenAllButton.SetActive(false);
                    Root.CardCountText.SetActive(false);
                }

                timeline.SetTimeScale(1);
            });

            var effect = PlayCardOpenEffect(currentCard.CardData.rarity);
            var effectController = effect.GetComponent<EffectController>();
            effectController.SetTimeScale(timeScale);
        }
    }
}
