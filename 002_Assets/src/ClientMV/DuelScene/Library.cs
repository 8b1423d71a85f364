using System.Collections.Generic;
using EvtaRel;
using DG.Tweening;
using Melvezo;
using UnityEngine;
using ClientMV.Presentation;
using ClientMV.Sound;
using UnityEngine.UI;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// Visual stack of card backs for one player's deck. It never shows more than maxCard backs,
    /// whatever the real count.
    /// </summary>
    public class Library : MonoBehaviour
    {
        [SerializeField] private Image cardBackImage;
        [SerializeField] private float startHeight = -1; // 맨 아래 서랍 깊이
        [SerializeField] private float offset = -0.1f; // 각 카드의 offset
       
        [SerializeField] private float dropTweenDuration = 0.25f;
        [SerializeField] private int maxCard = 5;
        // 첫 시작때 주어진 팩카드 개수

        private PlayerNo player;
        private List<GameObject> libraryCards; // 덱을 시각화 하기 위한 빈 오브젝트

        public void Initialize(PlayerNo playerNo)
        {
            this.player = playerNo;
            
            // GetComponentsInChildren includes this transform, hence the skip. Destroy is
            // deferred, so old backs vanish at frame end.
            foreach (Transform child in GetComponentsInChildren<Transform>())
            {
                if (child == transform)
                {
                    continue;
                }
                Destroy(child.gameObject);
            }
            
            libraryCards = new List<GameObject>();
            
            for (var i = 0; i < maxCard; i++)
            {
                GameObject libraryCard = CreateNewCard();
                // Each back sits at z = offset * index. With offset -0.1 and five cards, that is
                // 0, -0.1, -0.2, -0.3, -0.4.
                libraryCard.transform.localPosition = new Vector3(0, 0, this.offset * this.libraryCards.Count);
                
                this.libraryCards.Add(libraryCard);
            }
            
            Handlers.Add(this);
        }

        public Transform GetTopTransform()
        {
            // Both ends throw when the stack is empty.
            return libraryCards[libraryCards.Count - 1].transform;
        }
        
        public Transform GetBottomTransform()
        {
            return libraryCards[0].transform;
        }

        /// <summary>
        /// Messages for the other player are ignored.
        /// </summary>
        void OnHandlePresentation(AddCardsToLibraryMessage msg)
        {
            if (this.player != msg.Player)
            {
                return;
            }
            
            AddLibraryCards(msg.Count);
        }
        void OnHandlePresentation(UpdateLibraryMessage msg)
        {
            if (this.player != msg.Player)
            {
                return;
            }
            
            UpdateCount(msg.Count);
        }

        public int GetLibraryCount()
        {
            return libraryCards.Count;
        }

        public void UpdateCount(int count)
        {
            // 카드가 덱에 들어갈 수 있는 최대 카드 개수보다 count가 크면 최대 개수만큼 만 넣어준다.
            int newCount = count <= maxCard ? count : maxCard;

            int current = libraryCards.Count;
            // 현재 카드가 선언된 카드 덱의 카드 개수보다 작으면 선언된 카드 개수에서 적어진 수만큼 제거
            if (newCount < current)
            {
                int difference = current - newCount;
                for (int i = 0; i < difference; i++)
                {
                    RemoveLibraryCard();
                }
            }
            // 현재 카드가 선언된 카드 덱의 카드 개수보다 많으면 선언된 카드 개수에서 많아진 수만큼 추가
            else if (newCount > current)
            {
                int difference = newCount - current;
                // current + difference equals newCount. AddLibraryCards takes a target total, not
                // the number to add.
                AddLibraryCards(current + difference);
            }
        }

        /// <summary>
        /// count is the wanted total, clamped to maxCard, minus what is already shown. With maxCard
        /// 5, 2 shown and count 7, 3 are added. If none are added, the sound still plays.
        /// </summary>
        public void AddLibraryCards(int count)
        {
            // 카드가 덱에 들어갈 수 있는 최대 카드 개수보다 count가 크면 최대 개수만큼 만 넣어준다.
            int tween = count <= maxCard ? count : maxCard;
            
            // 기본 카드 팩이 여기서 처리됨
            tween -= libraryCards.Count;
            
            Sequence addLibraryTween = DOTween.Sequence(); // 동시에 tween이 실행되도록 묶음
            for (var i = 0; i < tween; i++)
            {
                float newOffset = this.offset * this.libraryCards.Count;
                GameObject libraryCard = this.CreateNewCard();
                // A new back starts startHeight below its slot and drops into place.
                libraryCard.transform.localPosition = new Vector3(0, 0, this.startHeight + newOffset);
                // Tweens are joined so they run together, each lasting dropTweenDuration / tween:
                // 0.25 s over 3 cards is about 0.083 s.
                addLibraryTween.Join(libraryCard.transform.DOLocalMoveZ(newOffset, this.dropTweenDuration / tween));
                this.libraryCards.Add(libraryCard);
            }
            Holder.Add(addLibraryTween); // 카드 배치 tween

            SoundModule.PlaySoundGroup("Card_Gotolibrary");
        }

        private void RemoveLibraryCard()
        {
            GameObject removeLibraryCard = libraryCards.RemoveLast();
            Destroy(removeLibraryCard);
        }
        
        private GameObject CreateNewCard()
        {
            GameObject newCard = Instantiate(this.cardBackImage.gameObject, this.gameObject.transform);
            return newCard;
        }
    }
}
