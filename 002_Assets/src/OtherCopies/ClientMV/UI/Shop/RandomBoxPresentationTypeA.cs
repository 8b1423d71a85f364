/*
 * Shows every drawn card at once as shards arranged by angle, and the user turns the ring to bring
 * a card to the front and open it. Initialize builds the items in ascending rarity. PlayAppear
 * runs a cutscene, then moves the shards into place and spins them once before it unlocks input.
 * currentFront indexes the front item in cardAnchorList, and that item's canvas gets sortingOrder
 * 5. Clicks open the front card, turn to the nearest unopened card, or call OnComplete once all
 * are open. Drags are gated by InputLockCount.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ClientMV.CommonTools;
using ClientMV.Presentation;
using ClientMV.Sound;
using EvtaRel;
using EvtaRel.Data;
using DG.Tweening;
using Melvezo;
using IxmeZa;
using UnityEngine;

namespace ClientMV.UI.Shop
{
    public partial class RandomBoxPresentationTypeA : RandomBoxPresentationBase
    {
        public RandomBoxPresentationTypeA( RandomBoxComponent root, RandomBoxPresentationData data ) : base( root, data )
        {
            // The list is created here because Initialize only appends to it.
            cardAnchorList = new List<RandomBoxItemController>();
        }

        public override void Initialize( List<string> cardList )
        {
            List<CardData> cardRandomList = GetCardDatas( cardList );
            SortCardRarityOrderAsce( cardRandomList );
            // After sorting, index 0 holds the lowest-rarity card.
            cardAnchorList.AddRange( CreateItems( cardRandomList ) );
            currentFront = 0;
            Root.CardCountText.SetActive( false );
            // Input starts unlocked; PlayAppear locks it again.
            InputLockCount = 0;
            HideUpgradeIndicators();
            SetShareButtonActive( false );
        }

        public override void Clear()
        {
            PreClear();
            ClearCardAnchors( cardAnchorList );
            PostClear();
        }

        public override RandomBoxItemController GetCurrentItem()
        {
            // Returns null when the list is missing or currentFront is past its end, for example
            // an empty list.
            if ( cardAnchorList != null && currentFront < cardAnchorList.Count )
                return cardAnchorList[currentFront];
            return null;
        }

        public override void PlayAppear()
        {
            // Stays locked until the last callback of RotateShardsOnce.
            SetInputLock( true );
            ShuffleAnimationsElaspedTime( cardAnchorList );
            Root.OpenAllButton.interactable = true;
            Root.MainCanvas.renderMode = RenderMode.WorldSpace;
            appearTimeline = DirectorTool.PlayOnce( "Prefabs/Cutscene/RandomBox/ShardMove_5", Root.MainCanvas.transform, null, null, true );
            // Needs at least five items: timeline tracks 0 to 4 are bound to the first five
            // entries.
            for ( int i = 0; i < 5; i++ )
            {
                RandomBoxItemController itemController = cardAnchorList[i];
                appearTimeline.SetGenericBinding( i, itemController.gameObject );
            }
            // Track 6 drives the camera until the ShakeCamera event unbinds it, so the timeline
            // and the shake don't both move the camera.
            appearTimeline.SetGenericBinding( 6, Root.MainCamera.gameObject );
            // The timeline fires this by name; its duration argument is ignored and the
            // first-shake settings from Data are used instead.
            appearTimeline.ActionPool["ShakeCamera"] = ( duration ) =>
            {
                appearTimeline.SetGenericBinding( 6, null );
                ShakeCamera( Data.FirstShakeDuration, Data.FirstShakeStrength, Data.FirstShakeVibrator, OnShakeCompletePlayEffects );
            };
            appearTimeline.Play();
            appearTimeline.AddOnComplete( () =>
            {
                // Cleared so that OnSkip leaves a finished timeline alone.
                appearTimeline = null;
                // After half a second it dims the background to 0.38 alpha over the card move
                // time, then moves the shards into place and spins them once, in that order.
                Sequence showSeq = DOVirtualEx.DelayedCallFix( 0.5f, () =>
                {
                    Root.InterBlack.DOFade( 0.38f, Data.CardMoveDuration + 0.01f );
                    Root.OpenAllButton.interactable = true;
                    Sequence seq = DOTween.Sequence();
                    seq.Append( MoveShardsToInitialPosition() );
                    seq.Append( RotateShardsOnce() );
                    TweenKeeper.Add( seq );
                } );
                TweenKeeper.Add( showSeq );
            } );
        }

        public override void OnSkip()
        {
            // Acts only while the cutscene is playing; after it completes, appearTimeline is null.
            if ( appearTimeline != null && appearTimeline.IsPlaying )
            {
                appearTimeline.Pause();
                appearTimeline.gameObject.DestroySelf();
            }
        }

        public override bool IsClickable()
        {
            return cardAnchorList != null && cardAnchorList.Count > currentFront;
        }

        /// <summary>
        /// Three cases: a closed front card is opened; if every card is open, OnComplete runs;
        /// otherwise the ring turns to the nearest unopened card.
        /// </summary>
        public override void OnClickScreen()
        {
            cardAnchorList[currentFront].SetPushed( false );
            if ( !cardAnchorList[currentFront].IsOpen )
            {
                OpenCard();
            }
            else if ( cardAnchorList.All( comp => comp.IsOpen ) )
            {
                if ( OnComplete != null )
                    OnComplete();
            }
            else
            {
                MoveToUnopenedCard();
            }
        }

        public override void OnDown()
        {
            cardAnchorList[currentFront].SetPushed( true );
        }

        public override void OnDrag( Vector2 origin, Vector2 delta )
        {
            // MoveXDistance is positive when dragging left. The Y offset is a third of the upward
            // drag, so 90 px up lifts the front card by 30.
            EndPosition = origin + delta;
            MoveXDistance = StartPosition.x - EndPosition.x;
            MoveYDistance = -( StartPosition.y - EndPosition.y ) / 3;
            for ( int i = 0; i < cardAnchorList.Count; ++i )
            {
                bool isFront = ( i == currentFront );
                RandomBoxItemController comp = cardAnchorList[i];
                float distance = DistanceToAngle( MoveXDistance );
                // Non-front cards follow at half the angle, and only the front card is lifted.
                if ( !isFront )
                    distance /= 2;                
                Vector3 pos = comp.CalculatePosition( comp.CurrentAngle - distance );
                if ( isFront )
                    pos = pos.OverrideY( MoveYDistance );
                comp.transform.localPosition = pos;
            }
        }

        public override void OnDragRelease()
        {
            // Commits the full drag angle to every item; Move then turns the ring from these
            // updated angles.
            float distance = DistanceToAngle( MoveXDistance );
            foreach ( RandomBoxItemController comp in cardAnchorList )
            {
                comp.CurrentAngle -= distance;
            }
            // A zero MoveXDistance divides to NaN, the comparison fails and sgn is -1. The
            // threshold check below then fails too, so the ring snaps back.
            var sgn = MoveXDistance / Mathf.Abs( MoveXDistance ) > 0 ? 1 : -1;
            // The drag must pass a quarter of the screen width, for example more than 270 px on a
            // 1080 px screen. A single item or held input lock only snaps the cards back.
            if ( Mathf.Abs( MoveXDistance ) > Screen.width / 4f && cardAnchorList.Count != 1 && InputLockCount < 1 )
            {
                Move( sgn, MoveYDistance );
                PlayBackgroundEffect( sgn );
            }
            else
            {
                Move( 0, MoveYDistance );
            }
        }

        /// <summary>
        /// Turns every item by move steps, and only the front item gets frontStartY as its starting
        /// height. currentFront wraps by GetRotationIndex, and the new front is raised at once.
        /// Half a card move later, input unlocks and the indicators appear for an opened card.
        /// </summary>
        private void Move( int move, float? frontStartY = 0)
        {
            int formerFront = currentFront;
            SetInputLock( true );
            for ( int i = 0; i < cardAnchorList.Count; i++ )
            {
                RandomBoxItemController comp = cardAnchorList[i];
                comp.Rotate( move, true, i == currentFront ? frontStartY : null );
            }
            currentFront = GetRotationIndex( currentFront, move, cardAnchorList.Count );
            cardAnchorList[currentFront].Canvas.sortingOrder = 5;
            // The level updates at once, while the indicators and share button wait for the
            // delayed callback.
            if ( cardAnchorList[currentFront].IsOpen )
            {
                cardAnchorList[currentFront].UpdateLevel();
            }
            else
            {
                HideUpgradeIndicators();
                SetShareButtonActive( false );
            }

            Sequence seq = DOVirtualEx.DelayedCallFix( Data.CardMoveDuration / 2, () =>
            {
                RandomBoxItemController obj = cardAnchorList[currentFront];
                SetInputLock( false );
                if ( obj.IsOpen )
                {
                    SetupUpgradeIndicators( obj.CardData, obj );
                    SetShareButtonActive( true );
                }
                // When move is 0 the front is unchanged, so it keeps sortingOrder 5.
                if ( formerFront != currentFront )
                    cardAnchorList[formerFront].Canvas.sortingOrder = 0;
            } );
            TweenKeeper.Add( seq );
            SoundModule.PlaySoundGroup( "UI_Deck_Cardslot_RollOver" );
        }

        private void OnShakeCompletePlayEffects()
        {
            // Only Epic and Legendary cards get effects; with neither, nothing plays.
            List<RandomBoxItemController> epicCardItems = cardAnchorList.FindAll( c => c.CardData.rarity == CardRarity.Epic );
            List<RandomBoxItemController> legendaryCardItems = cardAnchorList.FindAll( c => c.CardData.rarity == CardRarity.Legendary );
            if ( legendaryCardItems.Count == 0 && epicCardItems.Count == 0 )
                return;

            Sequence startEffects = DOTween.Sequence();
            // Each burst plays on the shard and raises mesh emission from 0 to 1 over 0.5 s, then
            // half a second later fades it back to 0.
            Action<RandomBoxItemController, string> playAction = ( anchor, effPath ) =>
            {
                EffectTool.PlayOnce( effPath, anchor.Shard.transform, true );
                anchor.SetMeshEmission( 0, 1, 0.5f );

                Sequence seq = DOVirtualEx.DelayedCallFix( 0.5f, () =>
                {
                    anchor.SetMeshEmission( 1, 0, 0.5f );
                } );
                TweenKeeper.Add( seq );                
            };
            // Epic bursts are queued ahead of legendary ones, and the whole sequence starts after
            // 0.1 s.
            foreach ( RandomBoxItemController anchor in epicCardItems )
            {
                startEffects.AppendCallbackFix( () =>
                {
                    playAction( anchor, "Prefabs/Cutscene/RandomBox/Fx_RandomBox_Shard_R04_Burst" );
                } );
            }
            foreach ( RandomBoxItemController anchor in legendaryCardItems )
            {
                startEffects.AppendCallbackFix( () =>
                {
                    playAction( anchor, "Prefabs/Cutscene/RandomBox/Fx_RandomBox_Shard_R05_Burst" );
                } );
            }
            startEffects.SetDelay( 0.1f );
            // Uses the R05 glow if any legendary card exists, otherwise R04; this is reached only
            // when at least one epic card exists.
            EffectTool.PlayOnce( legendaryCardItems.Count == 0 ? "Prefabs/Cutscene/RandomBox/Fx_RandomBox_Shard_R04_Glow" : "Prefabs/Cutscene/RandomBox/Fx_RandomBox_Shard_R05_Glow" , Root.UiCanvas.transform, true );
            TweenKeeper.Add( startEffects );
        }

        /// <summary>
        /// Each move tween starts on its own. The returned sequence is only an interval of
        /// CardMoveDuration, so the caller's sequence waits for the moves to finish.
        /// </summary>
        private Tween MoveShardsToInitialPosition()
        {
            for ( int i = 0; i < cardAnchorList.Count; i++ )
            {
                RandomBoxItemController comp = cardAnchorList[i];
                Vector3 pos = comp.InitializePosition( i, currentFront, cardAnchorList.Count );
                comp.transform.DOLocalMove( pos, Data.CardMoveDuration );
            }
            Sequence seq = DOTween.Sequence();
            seq.AppendIntervalFix( Data.CardMoveDuration );
            return seq;
        }

        private Sequence RotateShardsOnce()
        {
            Sequence RotateSeq = DOTween.Sequence();
            float rotateTime = Data.RotateTime;
            RotateSeq.AppendCallbackFix( () =>
            {
                SoundModule.PlaySoundGroup( "Scene_CardGenerate_07_Whoosh" );
                foreach ( RandomBoxItemController comp in cardAnchorList )
                {
                    // Turns every item by as many steps as there are items; currentFront is not
                    // changed here.
                    comp.Rotate( cardAnchorList.Count, rotateTime, Data.RotateEasing, true );
                }
            } );
            RotateSeq.AppendIntervalFix( rotateTime );
            RotateSeq.AppendCallbackFix( () =>
            {
                SetInputLock( false );
                // The front card is raised only after the spin, so it does not stay above the
                // others while they turn.
                cardAnchorList[currentFront].Canvas.sortingOrder = 5;
                SoundModule.PlayPlaylistSimple( Playlist.RandomBoxLoop );
            } );
            return RotateSeq;
        }

        private void OpenCard()
        {
            SetInputLock( true );
            // Marked open before the animation; input stays locked until the timeline completes.
            cardAnchorList[currentFront].IsOpen = true;
            RandomBoxItemController currentObj = cardAnchorList[currentFront];
            PlayCardOpen( currentObj )
            .SetOnComplete( () =>
            {
                SetInputLock( false );
                // Once the last card is opened, Exit replaces the open-all button.
                if ( cardAnchorList.All( comp => comp.IsOpen ) )
                {
                    Root.ExitButton.SetActive( true );
                    Root.OpenAllButton.SetActive( false );
                }
            } );
            PlayCardOpenEffect( currentObj.CardData.rarity );
        }

        private void MoveToUnopenedCard()
        {
            // Searches outward from the front: for each offset i from 0 to Count/2 it checks i
            // steps one way, then i steps the other. With 5 items the threshold is 2, so offsets
            // 0, ±1 and ±2 cover every card. Ties go to the positive side, and if nothing is
            // unopened nothing moves.
            int threshold = cardAnchorList.Count / 2;
            for ( int i = 0; i <= threshold; i++ )
            {
                int idx = GetRotationIndex( currentFront, i, cardAnchorList.Count );
                if ( !cardAnchorList[idx].IsOpen )
                {
                    HideUpgradeIndicators();
                    Move( i );
                    return;
                }
                else
                {
                    int leftIdx = GetRotationIndex( currentFront, -i, cardAnchorList.Count );
                    if ( !cardAnchorList[leftIdx].IsOpen )
                    {
                        HideUpgradeIndicators();
                        Move( -i );
                        return;
                    }
                }
            }
        }
    }
}
