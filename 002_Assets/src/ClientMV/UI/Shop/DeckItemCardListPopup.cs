/*
 * Shows the cards granted by a deck-item purchase. On BuyDeckItemCall it opens, sets a title
 * (supply pack or normal) and an optional deck-count subtitle, resolves each card code to card
 * data, hides every slot and starts SetDeck. SetDeck runs staggered passes over the child
 * CardViewImage slots: it flips each slot in as a card back or hides it, assigns card data, then
 * flips cards to the front, holding still-loading cards in a queue. The three Play methods share
 * the tween settings and register each sequence in ActiveTweenPool under the view's hash, first
 * killing any earlier tween on that view.
 */
using System.Collections;
using System.Collections.Generic;
using Melvezo;
using DG.Tweening;
using IxmeZa;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI.Shop
{
    using ClientMV.Localization;

    using ClientMV.Sound;

    public class DeckItemCardListPopup : BasePopup
    {
        [Injection]
        private readonly DeckModule deckModule;

        [SceneObject("./Background")]
        private readonly BackgroundTrigger bgTrigger;

        [SceneObject("./Root/ConfirmButton")]
        private readonly Button confirmButton;

        [SceneObject("./DeckCardList")]
        private readonly Transform cardListRoot;

        [SceneObject("./TitleText")]
        private readonly Text titleText;

        [SceneObject("./SubText")]
        private readonly Text subText;

        private List<CardViewImage> deckCardList;

        #region Tweening
        /// <summary>
        /// Length of a whole flip; each half uses duration * 0.5 = 0.125 s. interval staggers
        /// consecutive cards, and wait pauses between passes.
        /// </summary>
        private float duration = 0.25f;
        private float yScale = 1.1f;
        private Ease openEase = Ease.OutSine;
        private Ease reverseEase = Ease.InSine;
        private float interval = 0.05f;
        private float wait = 0.2f;
        #endregion

        protected override void Awake()
        {
            base.Awake();
            // Background and confirm both close the popup; the separate listeners below add a
            // Cancel or Click sound.
            this.bgTrigger.AddListener(() => Close());
            this.confirmButton.onClick.AddListener(() => Close());

            this.bgTrigger.AddListener(delegate
            {
                SoundModule.PlayUISound(Sound.UISound.Cancel, this.bgTrigger);
            });
            this.confirmButton.onClick.AddListener(delegate
            {
                SoundModule.PlayUISound(Sound.UISound.Click, this.confirmButton);
            });

            // Slots are captured once in hierarchy order, and SetDeck pairs them by index with the
            // card list.
            this.deckCardList = new List<CardViewImage>(this.cardListRoot.GetComponentsInChildren<CardViewImage>());
        }

        protected override void Start()
        {
            base.Start();
            foreach (CardViewImage image in deckCardList)
            {
                image.SetActive(false);
            }
            // The popup starts hidden until the handler calls Open.
            this.gameObject.SetActive(false);
        }

        [Handler]
        public void OnHandle(ShopMessage.BuyDeckItemCall msg)
        {
            this.Open();

            string titleKey = msg.IsSupplyPack
                ? "Text/DuelResultScene/DeckItemPopup/Title/IsSupplyPack"
                : "Text/ShopScene/Root/PopupCanvas/DeckItemPopup/Root/TitleText/456F8780";
            this.titleText.SetTextTranslator(titleKey, msg.DisplayName);

            // The subtitle appears only when IsAddDeck is set, formatted with the current deck
            // count.
            var deckCount = this.deckModule.GetDeckCount();
            this.subText.gameObject.SetActive(msg.IsAddDeck);
            this.subText.GetComponent<TextTranslator>().SetStringFormatArgs(deckCount);
            this.subText.GetComponent<TextTranslator>().ApplyTranslate();

            var addCardList = new List<EvtaRel.Data.CardData>();
            foreach (string code in msg.CardPack)
            {
                // A null lookup result is still added, and SetDeck hides the slot at that index.
                EvtaRel.Data.CardData data = ClientMV.Data.DB.CardDataRepository.GetCardData(code);
                addCardList.Add(data);
            }

            foreach (CardViewImage image in deckCardList)
            {
                image.SetActive(false);
            }
            Chore.Execute(SetDeck(addCardList));
        }

        private IEnumerator SetDeck(List<EvtaRel.Data.CardData> cardDataList)
        {
            // cardDataList is indexed by slot index, so it needs at least one entry per slot.
            for (int i = 0; i < this.deckCardList.Count; i++)
            {
                bool isSuccess = cardDataList[i] == null ?
                        PlayCardRemove(this.deckCardList[i]) : PlayCardReverse(this.deckCardList[i]);
                
                // Both Play methods return true, so every slot waits interval: with 5 slots, the
                // first pass takes 0.25 s.
                if (isSuccess)
                {
                    yield return WaitFor.Seconds(interval);
                }
            }

            yield return WaitFor.Seconds(wait);

            for (int i = 0; i < this.deckCardList.Count; i++)
            {
                if (this.deckCardList[i] == null || cardDataList[i] is null)
                {
                    continue;
                }
                // Data is set while the cards show their backs, so faces can load unseen.
                this.deckCardList[i].Set(cardDataList[i], 1, 0);
            }

            var loadingQueue = new Queue<CardViewImage>();
            for (int i = 0; i < this.deckCardList.Count; i++)
            {
                if (this.deckCardList[i] == null)
                {
                    continue;
                }

                // Loaded cards flip to the front at once, in order; loading cards are queued and
                // flipped after the wait, polled once per frame.
                if (this.deckCardList[i].IsLoading)
                {
                    loadingQueue.Enqueue(this.deckCardList[i]);
                }
                else
                {
                    PlayCardOpen(this.deckCardList[i]);
                    yield return WaitFor.Seconds(interval);
                }
            }

            yield return WaitFor.Seconds(wait);

            while (loadingQueue.Count > 0)
            {
                var cardView = loadingQueue.Dequeue();
                if (cardView == null)
                {
                    continue;
                }
                
                while (cardView.IsLoading)
                {
                    yield return null;
                }
                PlayCardOpen(cardView);
                yield return WaitFor.Seconds(interval);
            }
        }

        private bool PlayCardRemove(CardViewImage cardView)
        {
            // Killing the old tween stops two sequences from driving the same scale.
            ActiveTweenPool.Instance.Kill(cardView.GetHashCode(), false);
            var sequence = DOTween.Sequence();
            // The first half squeezes x to 0 (y to 1.1), the callback runs at that midpoint, and
            // the second half restores scale one, which gives a flip look.
            sequence.Append(cardView.transform.DOScale(Vector3.up * yScale, duration * 0.5f).SetEase(openEase));
            sequence.AppendCallbackFix(() =>
            {
                cardView.SetActive(false);
            });
            sequence.Append(cardView.transform.DOScale(Vector3.one, duration * 0.5f).SetEase(reverseEase));
            sequence.Play();
            ActiveTweenPool.Instance.Add(cardView.GetHashCode(), sequence);

            return true;
        }

        private bool PlayCardReverse(CardViewImage cardView)
        {
            ActiveTweenPool.Instance.Kill(cardView.GetHashCode(), false);
            var sequence = DOTween.Sequence();
            sequence.Append(cardView.transform.DOScale(Vector3.up * yScale, duration * 0.5f).SetEase(openEase));
            sequence.AppendCallbackFix(() =>
            {
                // At the midpoint the card becomes visible, showing its back.
                cardView.SetActive(true);
                cardView.IsBackSide = true;
            });

            sequence.Append(cardView.transform.DOScale(Vector3.one, duration * 0.5f).SetEase(reverseEase));
            sequence.Play();
            ActiveTweenPool.Instance.Add(cardView.GetHashCode(), sequence);

            return true;
        }

        private bool PlayCardOpen(CardViewImage cardView)
        {
            // A destroyed or missing view is skipped and reported as false.
            if (cardView == null)
            {
                return false;
            }

            ActiveTweenPool.Instance.Kill(cardView.GetHashCode(), false);
            var sequence = DOTween.Sequence();
            sequence.Append(cardView.transform.DOScale(Vector3.up * yScale, duration * 0.5f).SetEase(openEase));
            sequence.AppendCallbackFix(() =>
            {
                cardView.IsBackSide = false;
            });

            sequence.Append(cardView.transform.DOScale(Vector3.one, duration * 0.5f).SetEase(reverseEase));
            sequence.Play();
            ActiveTweenPool.Instance.Add(cardView.GetHashCode(), sequence);

            return true;
        }
    }
}
