/*
 * Presents a drawn set of cards as a carousel of shards. Every item is created up front and sorted
 * by ascending rarity, and the ring turns so that the card at index currentFront faces the viewer.
 * PlayAppear runs a cutscene timeline and shakes the camera, then moves the shards into their
 * slots and spins them once; only after that is input released. A screen click opens the front
 * card, or turns the ring to the nearest closed card, and a horizontal drag turns the whole ring.
 * Once every card is open, a click invokes OnComplete.
 */
using ClientMV.Presentation;
using ClientMV.Sound;
using EvtaRel;
using EvtaRel.Data;
using Melvezo;
using DG.Tweening;
using IxmeZa;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI.Shop
{
    public class RandomBoxPresentationTypeA : RandomBoxPresentationBase
    {
        /// <summary>
        /// Every drawn card, in the order set by Initialize. Positions in this list are the
        /// carousel slots that currentFront and GetRotationIndex refer to.
        /// </summary>
        List<RandomBoxItemController> cardAnchorList = new List<RandomBoxItemController>();

        /// <summary>
        /// Index in cardAnchorList of the card facing the viewer. This card receives clicks and the
        /// pushed state, gets sorting order 5, and is the only one that follows vertical drags.
        /// </summary>
        int currentFront = 0;

        /// <summary>
        /// Cutscene started by PlayAppear. It is set back to null when it completes, so OnSkip can
        /// only act on it while it is still running.
        /// </summary>
        PlayableDirectorHelper appearTimeline;

        /// <summary>
        /// Timeline tracks 0 to 4 are bound to the first five cards and track 6 to the main camera.
        /// PlayAppear reads cardAnchorList at every index below this count.
        /// </summary>
        const int MAX_BINDABLE_SLOT_COUNT = 5;
        const int CAMERA_TRACK_POSITION = 6;

        public RandomBoxPresentationTypeA(RandomBoxComponent root, RandomBoxPresentationData data) 
            : base(root, data)
        {
        }

        public override void Initialize(List<string> cardList)
        {
            List<CardData> cardDataList = GetCardDatas(cardList);
            // Ascending order puts the lowest rarity at index 0, which becomes the first front
            // card.
            SortCardRarityOrderAsce(cardDataList);

            cardAnchorList.AddRange(CreateItems(cardDataList));

            currentFront = 0;

            Root.CardCountText.SetActive(false);

            // Resets the lock counter. PlayAppear raises it again, and the last callback of
            // RotateShardsOnce lowers it once the intro spin ends.
            InputLockCount = 0;

            HideUpgradeIndicators();
            SetShareButtonActive(false);
        }

        public override void Clear()
        {
            base.PreClear();

            ClearCardAnchors(cardAnchorList);

            base.PostClear();
        }

        public override RandomBoxItemController GetCurrentItem()
        {
            // Returns null instead of throwing when the list is empty or currentFront is past its
            // end.
            if (cardAnchorList != null && currentFront < cardAnchorList.Count)
            {
                return cardAnchorList[currentFront];
            }

            return null;
        }

        public override void PlayAppear()
        {
            // Input stays locked through the cutscene, the move to the initial slots and the spin.
            SetInputLock(true);
            ShuffleAnimationsElaspedTime(cardAnchorList);

            Root.OpenAllButton.interactable = true;
            Root.MainCanvas.renderMode = RenderMode.WorldSpace;

            appearTimeline = CommonTools.DirectorTool.PlayOnce("Prefabs/Cutscene/RandomBox/ShardMove_5",
                Root.MainCanvas.transform, null, null, true);

            for (int i = 0; i < MAX_BINDABLE_SLOT_COUNT; i++)
            {
                RandomBoxItemController item = cardAnchorList[i];
                appearTimeline.SetGenericBinding(i, item.gameObject);
            }
            appearTimeline.SetGenericBinding(CAMERA_TRACK_POSITION, Root.MainCamera.gameObject);

            // When the timeline fires its ShakeCamera action, the camera track is unbound first so
            // the timeline no longer drives the camera. The shake then runs with the first-shake
            // settings from Data and plays the Epic-card effects when it ends.
            appearTimeline.ActionPool["ShakeCamera"] = new Action<float>((duration) =>
            {
                appearTimeline.SetGenericBinding(CAMERA_TRACK_POSITION, null);

                ShakeCamera(Data.FirstShakeDuration, Data.FirstShakeStrength, Data.FirstShakeVibrator, OnShakeCompletePlayEffects);
            });

            appearTimeline.Play();

            // After the cutscene, the reference is dropped and the code waits 0.5 s. It then fades
            // InterBlack to 0.38 over the card move duration plus 0.01 s, and runs the move to
            // slots and the single spin in sequence.
            appearTimeline.AddOnComplete(() =>
            {
                appearTimeline = null;

                Sequence delayedSequence = DOVirtualEx.DelayedCallFix(0.5f, () =>
                {
                    Root.InterBlack.DOFade(0.38f, Data.CardMoveDuration + 0.01f);
                    Root.OpenAllButton.interactable = true;

                    Sequence sequence = DOTween.Sequence();
                    sequence.Append(MoveShardsToInitialPosition());
                    sequence.Append(RotateShardsOnce());
                    TweenKeeper.Add(sequence);
                });
                TweenKeeper.Add(delayedSequence);
            });
        }

        public override void OnSkip()
        {
            // Only a timeline that is still playing is paused and has its object destroyed; after
            // completion the reference is already null.
            if (appearTimeline != null && appearTimeline.IsPlaying)
            {
                appearTimeline.Pause();
                appearTimeline.gameObject.DestroySelf();
            }
        }

        public override bool IsClickable()
        {
            return cardAnchorList != null && cardAnchorList.Count > currentFront;
        }

        public override void OnClickScreen()
        {
            // The pushed state set in OnDown is cleared on every click, before the code decides
            // what the click does.
            cardAnchorList[currentFront].SetPushed(false);

            if (!cardAnchorList[currentFront].IsOpen)
            {
                OpenCard();
            }
            else
            {
                // A click on an open card ends the presentation only when no card is still closed.
                // Otherwise the ring turns toward the nearest closed card.
                if (cardAnchorList.All(comp => comp.IsOpen))
                {
                    OnComplete?.Invoke();
                    return;
                }

                MoveToUnopenedCard();
            }
        }

        public override void OnDown()
        {
            cardAnchorList[currentFront].SetPushed(true);
        }

        public override void OnDrag(Vector2 origin, Vector2 delta)
        {
            // Positions here are a preview: the drag angle is laid over each item's CurrentAngle
            // without being stored. MoveXDistance is positive when the finger moves left. Dragging
            // 90 px upward gives MoveYDistance = -(-90) / 3 = 30.
            EndPosition = origin + delta;

            MoveXDistance = StartPosition.x - EndPosition.x;
            MoveYDistance = -(StartPosition.y - EndPosition.y) / 3f;

            for (int i = 0; i < cardAnchorList.Count; i++)
            {
                bool isFront = (i == currentFront);
                RandomBoxItemController item = cardAnchorList[i];

                float angle = DistanceToAngle(MoveXDistance);
                // Cards other than the front turn half as far as the front card.
                if (isFront == false)
                {
                    angle /= 2;
                }

                Vector3 targetPosition = item.CalculatePosition(item.CurrentAngle - angle);

                // Only the front card takes the vertical offset; the others keep the height from
                // CalculatePosition.
                if (isFront == true)
                {
                    targetPosition = targetPosition.OverrideY(MoveYDistance);
                }

                item.transform.localPosition = targetPosition;
            }
        }

        public override void OnDragRelease()
        {
            // The full drag angle is committed to every item's CurrentAngle before Move either
            // steps the ring or keeps the same front.
            float angle = DistanceToAngle(MoveXDistance);
            foreach (RandomBoxItemController anchor in cardAnchorList)
            {
                anchor.CurrentAngle = anchor.CurrentAngle - angle;
            }

            // A zero distance divides 0 by 0, which gives NaN; NaN compares false, so sign becomes
            // -1, but withinRange is then false anyway.
            int sign = (MoveXDistance / Mathf.Abs(MoveXDistance) > 0) ? 1 : -1;

            // The ring steps only when the drag is longer than a quarter of the screen width,
            // there is more than one card and InputLockCount is below 1. On a 1080 px wide screen
            // the drag must exceed 270 px. In every other case Move(0, ...) keeps the same front
            // card.
            bool withinRange = Mathf.Abs(MoveXDistance) > (Screen.width / 4f);
            if (withinRange && (cardAnchorList.Count != 1) && InputLockCount < 1)
            {
                Move(sign, MoveYDistance);

                PlayBackgroundEffect(sign);
            }
            else
            {
                Move(0, MoveYDistance);
            }
        }

        /// <summary>
        /// Rotates every card by move slots and gives the new front card sorting order 5 at once.
        /// Half a card-move later, input is unlocked, the upgrade indicators and share button
        /// appear if the new front is open, and the old front drops to order 0. frontStartY is
        /// passed only to the card that was front when the move began.
        /// </summary>
        private void Move(int move, float? frontStartY = 0)
        {
            int formerFront = currentFront;

            SetInputLock(true);

            for (int i = 0; i < cardAnchorList.Count; i++)
            {
                RandomBoxItemController item = cardAnchorList[i];
                item.Rotate(move, true, i == currentFront ? frontStartY : default(float?));
            }
            // currentFront changes only after all rotations have started, so the frontStartY
            // choice above uses the old front.
            currentFront = GetRotationIndex(currentFront, move, cardAnchorList.Count);
            cardAnchorList[currentFront].Canvas.sortingOrder = 5;

            if (cardAnchorList[currentFront].IsOpen)
            {
                cardAnchorList[currentFront].UpdateLevel();
            }
            else
            {
                HideUpgradeIndicators();
                SetShareButtonActive(false);
            }

            Sequence sequence = DOVirtualEx.DelayedCallFix(Data.CardMoveDuration / 2, () =>
            {
                RandomBoxItemController item = cardAnchorList[currentFront];

                SetInputLock(false);

                if (item.IsOpen)
                {
                    SetupUpgradeIndicators(item.CardData, item, false);
                    SetShareButtonActive(true);
                }
                // A zero-step move leaves the same card at the front, and its order must stay 5.
                if (formerFront != currentFront)
                {
                    cardAnchorList[formerFront].Canvas.sortingOrder = 0;
                }
            });
            TweenKeeper.Add(sequence);

            SoundModule.PlaySoundGroup("UI_Deck_Cardslot_RollOver");
        }

        private void OnShakeCompletePlayEffects()
        {
            // Only Epic cards get the burst. With no Epic card, neither the bursts nor the shared
            // glow effect on UiCanvas play.
            List<RandomBoxItemController> epicItemList = cardAnchorList.FindAll((c)=> c.CardData.rarity == CardRarity.Epic);

            if (epicItemList.Count == 0)
            {
                return;
            }

            Sequence sequence = DOTween.Sequence();
            foreach (RandomBoxItemController anchor in epicItemList)
            {
                // Each Epic card plays a burst on its shard and raises its mesh emission. 0.5 s
                // later it calls SetMeshEmission with the first two arguments swapped.
                sequence.AppendCallbackFix(delegate ()
                {
                    // 카드 이펙트 재생
                    CommonTools.EffectTool.PlayOnce("Prefabs/Cutscene/RandomBox/Fx_RandomBox_Shard_R04_Burst", anchor.Shard.transform);

                    // 메테리얼의 emission 조정.
                    anchor.SetMeshEmission(0, 1, 0.5f);

                    Sequence glowSequence = DOVirtualEx.DelayedCallFix(0.5f, () =>
                    {
                        anchor.SetMeshEmission(1, 0, 0.5f);
                    });
                    TweenKeeper.Add(glowSequence);
                });
            }
            // The whole chain of Epic callbacks starts 0.1 s after the sequence begins.
            sequence.SetDelay(0.1f);

            CommonTools.EffectTool.PlayOnce("Prefabs/Cutscene/RandomBox/Fx_RandomBox_Shard_R04_Glow", Root.UiCanvas.transform);
            TweenKeeper.Add(sequence);
        }

        /// <summary>
        /// The move tweens start as soon as this method runs, outside the returned sequence. The
        /// sequence is only an interval of CardMoveDuration, so the caller's sequence waits for the
        /// moves before appending RotateShardsOnce. Each slot comes from InitializePosition, given
        /// the item's index, the current front and the card count.
        /// </summary>
        private Tween MoveShardsToInitialPosition()
        {
            for (int i = 0; i < cardAnchorList.Count; i++)
            {
                RandomBoxItemController item = cardAnchorList[i];

                Vector3 targetPosition = item.InitializePosition(i, currentFront, cardAnchorList.Count);
                item.transform.DOLocalMove(targetPosition, Data.CardMoveDuration);
            }

            Sequence sequence = DOTween.Sequence();
            sequence.AppendIntervalFix(Data.CardMoveDuration);

            return sequence;
        }

        /// <summary>
        /// A callback starts every card rotating, with a step count equal to the number of cards
        /// and Data's rotate time and easing. After rotateTime a second callback unlocks input,
        /// raises the front card's sorting order and starts the loop playlist.
        /// </summary>
        private Sequence RotateShardsOnce()
        {
            Sequence sequence = DOTween.Sequence();
            float rotateTime = Data.RotateTime;

            sequence.AppendCallbackFix(delegate ()
            {
                SoundModule.PlaySoundGroup("Scene_CardGenerate_07_Whoosh");

                foreach (RandomBoxItemController item in cardAnchorList)
                {
                    item.Rotate(cardAnchorList.Count, rotateTime, Data.RotateEasing, true);
                }
            });
            sequence.AppendIntervalFix(rotateTime);
            sequence.AppendCallbackFix(delegate ()
            {
                SetInputLock(false);
                cardAnchorList[currentFront].Canvas.sortingOrder = 5;

                SoundModule.PlayPlaylistSimple(Playlist.RandomBoxLoop);
            });

            return sequence;
        }

        /// <summary>
        /// IsOpen is set before the open timeline plays, and input stays locked until that timeline
        /// completes.
        /// </summary>
        private void OpenCard()
        {
            SetInputLock(true);
            cardAnchorList[currentFront].IsOpen = true;

            RandomBoxItemController targetNode = cardAnchorList[currentFront];

            // 카드 오픈
            var timeline = PlayCardOpen(targetNode);
            timeline.SetOnComplete(delegate ()
            {
                SetInputLock(false);

                // When the last card opens, the exit button replaces the open-all button.
                if (cardAnchorList.All(comp => comp.IsOpen))
                {
                    Root.ExitButton.SetActive(true);
                    Root.OpenAllButton.SetActive(false);
                }
            });

            // 카드 오픈 이펙트 실행
            PlayCardOpenEffect(targetNode.CardData.rarity);
        }

        /// <summary>
        /// Searches outward from the front. For i = 0 up to Count / 2 it checks i steps in the
        /// positive direction, then i steps in the negative one, and moves to the first closed card
        /// it finds. With 5 cards, i runs 0, 1, 2, and ties go to the positive direction. If no
        /// card is closed, nothing moves.
        /// </summary>
        private void MoveToUnopenedCard()
        {
            for (int i = 0; i <= cardAnchorList.Count / 2; i++)
            {
                int rightIndex = GetRotationIndex(currentFront, i, cardAnchorList.Count);
                if (cardAnchorList[rightIndex].IsOpen == false)
                {
                    HideUpgradeIndicators();

                    Move(i, 0);
                    break;
                }

                int leftIndex = GetRotationIndex(currentFront, -i, cardAnchorList.Count);
                if (cardAnchorList[leftIndex].IsOpen == false)
                {
                    HideUpgradeIndicators();

                    Move(-i, 0);
                    break;
                }
            }
        }
    }
}
