/*
 * Shows drawn cards one at a time. Initialize turns the names into a pending CardData queue, takes
 * the first as currentCard, and shows a "current/total" counter when there is more than one card.
 * A click opens the current card at double speed, advances to the next pending card, or calls
 * OnComplete once none remain. Advancing creates nextCard and turns both cards one step. After
 * CardMoveDuration plus 0.1 s the old card is despawned and the next one takes its place.
 */
using System.Collections.Generic;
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
    partial class RandomBoxPresentationTypeB : RandomBoxPresentationBase
    {
        public RandomBoxPresentationTypeB( RandomBoxComponent root, RandomBoxPresentationData data ) : base( root, data )
        {
        }

        public override void Initialize( List<string> cardList )
        {
            // Starts at 1 because the first card is shown at once, for example "1/3" for three
            // cards.
            currentCardCount = 1;
            totalCardCount = cardList.Count;
            SetCardCount( currentCardCount );
            notCreatedCardDataList = GetCardDatas( cardList );
            // A single card shows no counter.
            if ( cardList.Count != 1 )
                Root.CardCountText.SetActive( true );
            // Takes the first card off the queue, leaving count minus 1 pending.
            CardData cardData = GetNextCardData();
            currentCard = CreateItem( cardData );
            InputLockCount = 0;
            HideUpgradeIndicators();
            SetShareButtonActive( false );
        }

        public override void Clear()
        {
            PreClear();
            ClearCardAnchor( currentCard );
            // nextCard is set only between MoveToNextNotCreatedList and its delayed callback.
            ClearCardAnchor( nextCard );
            PostClear();
        }

        public override RandomBoxItemController GetCurrentItem()
        {
            return currentCard;
        }

        public override void PlayAppear()
        {
            RandomBoxItemController comp = currentCard;
            // Places the card as index 0, front 0, in the layout for five items.
            Vector3 pos = comp.InitializePosition( 0, 0, 5 );
            Tweener tw = comp.transform.DOLocalMove( pos, Data.CardMoveDuration )
            .OnComplete( () =>
            {
                SoundModule.PlayPlaylistWithFadeOverride( Playlist.RandomBoxLoop, 7f );
            } );
            comp.Canvas.sortingOrder = 5;
            // Input unlocks at once, so the card can be clicked while it is still moving in.
            SetInputLock( false );
            TweenKeeper.Add( tw );
        }

        public override void OnSkip()
        {
            Root.CardCountText.SetActive( false );
        }

        public override bool IsClickable()
        {
            return currentCard != null;
        }

        public override void OnClickScreen()
        {
            currentCard.SetPushed( false );
            if ( !currentCard.IsOpen )
            {
                // Opens the card at twice the normal speed.
                OpenCardFast( 2f );
            }
            else if ( notCreatedCardDataList.Count == 0 )
            {
                if ( OnComplete != null )
                    OnComplete();
            }
            else
            {
                MoveToNextNotCreatedList();
            }
        }

        public override void OnDown()
        {
            currentCard.SetPushed( true );
        }

        public override void OnDrag( Vector2 origin, Vector2 delta )
        {
            EndPosition = origin + delta;
            MoveXDistance = StartPosition.x - EndPosition.x;
            MoveYDistance = -( StartPosition.y - EndPosition.y ) / 3;
            // Only the current card follows the drag, at half the angle and lifted by a third of
            // the vertical drag.
            float distance = DistanceToAngle( MoveXDistance ) / 2;
            Vector3 pos = currentCard.CalculatePosition( currentCard.CurrentAngle - distance );
            pos = pos.OverrideY( MoveYDistance );
            currentCard.transform.localPosition = pos;
        }

        public override void OnDragRelease()
        {
            float distance = DistanceToAngle( MoveXDistance );
            currentCard.CurrentAngle -= distance;
            // sgn is 1 only when MoveXDistance is positive, that is, when dragging left; zero
            // gives NaN and then -1.
            var sgn = MoveXDistance / Mathf.Abs( MoveXDistance ) > 0 ? 1 : -1;
            bool pass = Mathf.Abs( MoveXDistance ) > Screen.width / 4f;
            // Advances only for an opened card, a leftward drag past a quarter of the screen
            // width, pending cards and unlocked input. Anything else springs the card back.
            if ( currentCard.IsOpen && pass && notCreatedCardDataList.Count != 0 && sgn == 1 && InputLockCount < 1 )
            {
                MoveToNextNotCreatedList();
                PlayBackgroundEffect( sgn );
            }
            else
                MoveCurrentCardToOrigin();
        }

        private void MoveCurrentCardToOrigin()
        {
            SetInputLock( true );
            // Turning zero steps returns the card to its slot, starting from the dragged height.
            currentCard.Rotate( 0, true, MoveYDistance );
            Sequence seq = DOVirtualEx.DelayedCallFix( Data.CardMoveDuration + 0.1f, () =>
            {
                SetInputLock( false );
            } );
            TweenKeeper.Add( seq );
            SoundModule.PlaySoundGroup( "UI_Deck_Cardslot_RollOver" );
        }

        private CardData GetNextCardData()
        {
            // Needs a non-empty queue, and callers check the count first.
            CardData result = notCreatedCardDataList[0];
            notCreatedCardDataList.RemoveAt( 0 );
            return result;
        }

        private void SetCardCount( int opened )
        {
            Root.SetCardCountText( opened, totalCardCount );
        }

        private void MoveToNextNotCreatedList()
        {
            SetInputLock( true );
            HideUpgradeIndicators();
            SetShareButtonActive( false );
            CardData cardData = GetNextCardData();
            this.nextCard = CreateItem( cardData );
            ShuffleAnimationElaspedTime( nextCard );
            // The current card takes slot 0 and the next card slot 1, then both turn one step so
            // the next card comes to the front.
            currentCard.InitializePosition( 0 );
            nextCard.InitializePosition( 1 );
            currentCard.Rotate( 1 );
            nextCard.Rotate( 1 );
            Sequence seq = DOVirtualEx.DelayedCallFix( Data.CardMoveDuration + 0.1f, () =>
            {
                SetInputLock( false );
                nextCard.Canvas.sortingOrder = 5;
                // Once the move ends, the old card is cleared and returned to the pool, and
                // nextCard is nulled so only currentCard holds the live item.
                currentCard.Clear();
                EffectPrefabPool.Despawn( currentCard, true );
                currentCard = nextCard;
                nextCard = null;
            } );
            TweenKeeper.Add( seq );
            SoundModule.PlaySoundGroup( "UI_Deck_Cardslot_RollOver" );
            // The counter goes up as the move starts, for example "2/3" as the second card slides
            // in.
            SetCardCount( ++currentCardCount );
        }

        private void OpenCardFast( float timeScale )
        {
            SetInputLock( true );
            currentCard.IsOpen = true;
            PlayableDirectorHelper timeline = PlayCardOpen( currentCard );
            timeline.SetTimeScale( timeScale );
            timeline.SetOnComplete( () =>
            {
                SetInputLock( false );
                // After the last card opens, Exit shows while the open-all button and the counter
                // hide.
                if ( notCreatedCardDataList.Count == 0 )
                {
                    Root.ExitButton.SetActive( true );
                    Root.OpenAllButton.SetActive( false );
                    Root.CardCountText.SetActive( false );
                }
                // Puts the timeline back to normal speed after the fast open.
                timeline.SetTimeScale( 1f );
            } );
            // The open effect runs at the same time scale as the timeline.
            PlayCardOpenEffect( currentCard.CardData.rarity ).GetComponent<EffectController>().SetTimeScale( timeScale );
        }
    }
}
