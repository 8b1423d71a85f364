/*
 * Base for a deck-editor slot that holds either no card or one card, with State mirrored into a
 * StatusSelector by its name. The element overload of SetCard stores the element, index, data and
 * level, while the CardInfo overload only changes the visuals. A click dispatches the detail popup
 * for the stored element, tagged with the subclass's SlotType. The flip and scale helpers wrap the
 * card view's animation sequences.
 */
using System;
using IxmeZa;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ClientMV.DeckEditor;
using static ClientMV.UI.Modal.ModalModule;
using EvtaRel;
using EvtaRel.Data;
using Melvezo;
using DG.Tweening;

namespace ClientMV.UI.DeckEditor
{
    public abstract class DeckEditorCardSlot : MVUIPartBehaviour
    {
        public enum SlotState
        {
            Empty,
            Card,
        }

        public enum SlotType
        {
            Binder,
            Deck,
            OtherUserBinder,
            /// <summary>
            /// This shares Binder's value, so the two are indistinguishable at runtime.
            /// </summary>
            CardCollection = Binder,
        }

        [SceneObject("./")]
        StatusSelector slotStateSelector;

        [SceneObject("./Card")]
        protected Button       cardButton;
        [SceneObject("./Card/CARD_RT")]
        protected CardViewImage cardView;

        const string STR_CARD_COUNT = "<Color=#ffffff>{0}</color> / {1}";

        protected CardElement cardElement;

        /// <summary>
        /// This is -1 after ResetCard, and a click treats -1 as no card. It starts at 0 until a
        /// reset or a set runs.
        /// </summary>
        int         cardindex;
        CardData    cardData;
        int         level;
        bool        dragable;

        public abstract SlotType Type { get; }

        /// <summary>
        /// This follows sibling order, so it changes when slots are reordered in the hierarchy.
        /// </summary>
        public int       SlotIndex  { get { return transform.GetSiblingIndex(); } }
        public int       CardIndex  { get { return cardindex; } }
        public CardData  CardData   { get { return cardData; } }
        public int       Level      { get { return level; } }

        public SlotState State { get; private set; }

        /// <summary>
        /// Reads true only when set and the slot holds a card. Setting false also greys out the
        /// view.
        /// </summary>
        public bool      Dragable   { get { return dragable && State == SlotState.Card; } set { dragable = value; cardView.IsGrayscale = !dragable; } }

        protected override void Awake()
        {
            base.Awake();

            cardButton.onClick.AddListener(OnClickCardButton);
        }

        public virtual void SetCard(CardElement element)
        {
            // A null element clears the stored card instead of showing one.
            if (element == null)
            {
                ResetCard();
                return;
            }

            State = SlotState.Card;
            slotStateSelector.Set(State.ToString());

            cardElement     = element;
            cardindex       = element.Index;
            cardData        = element.CardData;
            level           = element.Level;

            cardView.SetActive(true);
            // Rotation is zeroed so the card shows face-on whatever sequence last ran on the view.
            cardView.transform.eulerAngles = Vector3.zero;
            cardView.Set(cardData, level);


            // The view's own detail handler is turned off when present, leaving detail to
            // OnClickCardButton.
            if (cardView.GetComponent<ShowDetailCardPointerHandler>() != null)
            {
                cardView.GetComponent<ShowDetailCardPointerHandler>().enabled = false;
            }
        }

        /// <summary>
        /// The stored element, index, data and level are left unchanged, so Dragable, CardData and
        /// clicks still reflect the last element set or reset.
        /// </summary>
        public void SetCard(CardInfo cardInfo, CardData cardData)
        {
            State = SlotState.Card;
            slotStateSelector.Set(State.ToString());

            cardView.SetActive(true);
            cardView.transform.eulerAngles = Vector3.zero;
            cardView.Set(cardData, cardInfo.Level);
        }

        protected virtual void ResetCard()
        {
            // Index and level become -1, and the click handler checks for that.
            State = SlotState.Empty;
            slotStateSelector.Set(State.ToString());
            
            cardElement = null;
            cardindex   = -1;
            cardData    = null;
            level       = -1;
        }

        public virtual Sequence GetFlipFrontsideSequence(bool isImmediatley = false)
        {
            return cardView.GetCardAnimation().GetFlipFrontsideSequence(isImmediatley);
        }

        public virtual Sequence GetFlipBacksideSequence(bool isImmediatley = false)
        {
            return cardView.GetCardAnimation().GetFlipBacksideSequence(isImmediatley);
        }

        public virtual Sequence GetFlipEmptySequence(bool isImmediatley = false)
        {
            return cardView.GetCardAnimation().GetFlipEmptySequence(isImmediatley);
        }

        /// <summary>
        /// The scale-up is inserted at time delay, so it starts after delay seconds.
        /// </summary>
        public void PlayCardScaleUp(float delay)
        {
            var sequence = DOTween.Sequence();
            sequence.Insert(delay, cardView.GetCardAnimation().GetScaleUpSequence());
            sequence.Play();
        }

        public void PlayCardScaleDown()
        {
            var sequence = DOTween.Sequence();
            sequence.Append(cardView.GetCardAnimation().GetScaleDownSequence());
            sequence.Play();
        }

        void OnClickCardButton()
        {
            // Empty slots ignore clicks.
            if (cardindex == -1)
                return;

            OpenDeckEditorDetailCardPopup open = new OpenDeckEditorDetailCardPopup();
            open.CardElement = cardElement;
            open.StartPosition = transform.position;
            // Type lets the popup know which kind of slot opened it.
            open.SlotType = Type;
            open.Dispatch();

            ClientMV.Sound.SoundModule.PlayUISound(ClientMV.Sound.UISound.Click, cardButton.gameObject);
        }

        public void PlayCardScaleUp()
        {
            PlayCardScaleUp(0f);
        }
    }
}
