/*
 * Keeps a stack of card-back copies that shows one player's library size, never more than maxCard
 * copies. Initialize clears the children, builds a full stack with each card raised offset along
 * local z, and registers the object with Handlers. Presentation messages for this player then
 * resize the stack: UpdateCount removes cards from the top or defers to AddLibraryCards, which
 * drops new cards from startHeight in one DOTween sequence.
 */
using System.Collections.Generic;
using ClientMV.Presentation;
using ClientMV.Services;
using Melvezo;
using ClientMV.AssetBundle;
using ClientMV.Presentation.Presenter;
using EvtaRel;
using ClientMV.Presentation.OutgoingMessage;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using ClientMV.Sound;

namespace ClientMV.DuelScene
{
    public partial class Library : MonoBehaviour
    {
        public void Initialize(PlayerNo playerNo)
        {
            player = playerNo;

            // GetComponentsInChildren also returns this object's own transform, so it is skipped
            // to avoid destroying the library itself.
            foreach (var child in GetComponentsInChildren<Transform>())
            {
                if (child != transform)
                    Destroy(child.gameObject);
            }

            libraryCards = new List<GameObject>();
            for (int i = 0; i < maxCard; i++)
            {
                var card = CreateNewCard();
                card.transform.localPosition
                    = new Vector3(0.0f, 0.0f, offset * libraryCards.Count);
                libraryCards.Add(card);
            }

            Handlers.Add<Library>(this, null);
        }

        public Transform GetTopTransform()
        {
            // The last list entry is the highest card, since every card is appended with a larger
            // z.
            return libraryCards[libraryCards.Count - 1].transform;
        }

        public Transform GetBottomTransform()
        {
            return libraryCards[0].transform;
        }

        void OnHandlePresentation(AddCardsToLibraryMessage msg)
        {
            if (player == msg.Player)
                AddLibraryCards(msg.Count);
        }

        void OnHandlePresentation(UpdateLibraryMessage msg)
        {
            if (player == msg.Player)
                UpdateCount(msg.Count);
        }

        public int GetLibraryCount()
        {
            return libraryCards.Count;
        }

        public void UpdateCount(int count)
        {
            // Clamps to maxCard because only that many copies are ever shown; a real count of 60
            // with maxCard 30 still shows 30.
            int nextCount = count > maxCard ? maxCard : count;
            int libraryCount = libraryCards.Count;

            if (nextCount < libraryCount)
            {
                for (int i = 0; i < libraryCount - nextCount; i++)
                {
                    RemoveLibraryCard();
                }
            }
            else if (nextCount > libraryCount)
            {
                // Passes the target total rather than a difference, because AddLibraryCards
                // subtracts the current count itself.
                AddLibraryCards(nextCount);
            }
        }

        public void AddLibraryCards(int count)
        {
            int nextCount = count > maxCard ? maxCard : count;

            // Turns the clamped target into the number of cards to create, e.g. target 25 with 10
            // shown gives 15; at or below the current count nothing is created, though the
            // sequence is still handed to Holder and the sound still plays.
            nextCount -= libraryCards.Count;

            var seq = DOTween.Sequence();

            for (int i = 0; i < nextCount; i++)
            {
                float distance = offset * libraryCards.Count;

                var card = CreateNewCard();
                card.transform.localPosition = new Vector3(0.0f, 0.0f, startHeight + distance);

                // Joined tweens run together, and dividing by the number of new cards keeps the
                // whole drop near dropTweenDuration.
                seq.Join(card.transform.DOLocalMoveZ(distance, dropTweenDuration / nextCount));

                libraryCards.Add(card);
            }

            Holder.Add(seq);
            SoundModule.PlaySoundGroup("Card_Gotolibrary", 1);
        }

        private void RemoveLibraryCard()
        {
            Destroy(libraryCards.RemoveLast());
        }

        private GameObject CreateNewCard()
        {
            return Instantiate(cardBackImage.gameObject,
                    gameObject.transform);
        }
    }
}
