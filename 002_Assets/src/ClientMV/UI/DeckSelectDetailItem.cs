/*
 * One row of the deck select list. SetData draws a deck's leader, name, leader HP and card
 * thumbnails from a DeckSelectDetailData. The row's buttons turn clicks into messages: select,
 * delete and copy dispatch this class's own messages with the row's Index, while rename and detail
 * view dispatch ModalModule messages. Every click handler reads the data field, so SetData must
 * run before any button is used.
 */
using ClientMV.Data;
using ClientMV.Sound;
using ClientMV.Localization;
using ClientMV.UI.Modal;
using ClientMV.UI.StateSelector;
using EvtaRel;
using EvtaRel.Data;
using Melvezo;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI
{
    using static ClientMV.Data.DB;
    public class DeckSelectDetailItem : ScrollItem
    {
        public class SelectDeck : MessageBase
        {
            public int Index;
        }
        public class DeleteDeck : MessageBase
        {
            public int Index;
        }
        /// <summary>
        /// OnComplete carries the row's close callback, which is passed on here rather than called.
        /// </summary>
        public class CopyDeck : MessageBase
        {
            public int Index;
            public Action OnComplete;
        }

        /// <summary>
        /// Both the selector and the button sit on the row's root object: the selector switches
        /// visual states, and the button selects the deck.
        /// </summary>
        [SceneObject("./")]
        private StateSelector_V3 selector;

        [SceneObject("./")]
        private Button button;

        [SceneObject("./CARD_Leader")]
        private CardView cardView;

        [SceneObject("./Text_DeckName")]
        private Text deckNameText;

        [SceneObject("./Text_LeaderHP")]
        private Text leaderHpText;

        [SceneObject("./Text_LeaderName")]
        private Text leaderNameText;

        [SceneObject("./Button_Delete")]
        private Button deleteDeckButton;

        [SceneObject("./Button_EditDeckName")]
        private Button changeDeckNameButton;

        [SceneObject("./Button_DetailView")]
        private Button detailViewButton;

        [SceneObject("./Button_DuplicateDeck")]
        private Button copyDeckButton;

        [SceneObject("./CardListGroup")]
        private Transform cardListGroup;

        private List<CardView> cardViewList;
        private DeckSelectDetailData data;

        protected override void Awake()
        {
            base.Awake();

            cardViewList = new List<CardView>(cardListGroup.GetComponentsInChildren<CardView>());

            button.onClick.AddListener(OnClickSelectDeckButton);
            deleteDeckButton.onClick.AddListener(OnClickDeleteDeckButton);
            changeDeckNameButton.onClick.AddListener(OnChangeDeckName);
            detailViewButton.onClick.AddListener(OnClickDetailViewButton);
            copyDeckButton.onClick.AddListener(OnCopyDeckButton);
        }

        public override void SetData(IScrollItemData scrollData)
        {
            data = scrollData as DeckSelectDetailData;

            // Two separate selector states are set: one for whether this is the current deck, and
            // one for whether the deck passes validation.
            selector.Set(data.IsCurrent ? "Selected" : "Normal");
            selector.Set(DeckValidHelper.IsValid(data.DeckInfo.Cards, ClientMV.DeckEditor.DeckType.Default) ? "Status_Complete" : "Status_Incomplete");

            // Query runs before HP is read, because the HP text below uses its result.
            var leaderHpQuery = new DeckModule.GetLeaderHp(data.DeckInfo.LeaderCard, 0, ClientMV.DeckEditor.DeckType.Default);
            leaderHpQuery.Query();

            var leaderCardData = CardDataRepository.GetCardData(data.DeckInfo.LeaderCard);

            // The leader is always shown at level 1.
            cardView.Set(leaderCardData, 1);
            deckNameText.text = data.DeckInfo.GetDisplayName();
            leaderHpText.text = leaderHpQuery.HP.ToString();
            leaderNameText.text = leaderCardData.currentAliasKey.TranslateText();

            int cardCount = 0;
            // Deck entry i goes into thumbnail i, so cardViewList needs at least as many views as
            // the deck has entries; entries with no card name hide their thumbnail.
            for (int i = 0; i < data.DeckInfo.Cards.Count; i++)
            {
                var cardInfo = data.DeckInfo.Cards[i];

                if (cardInfo.CardName.IsNullOrEmpty())
                {
                    cardViewList[i].SetActive(false);
                    continue;
                }

                cardViewList[i].SetActive(true);
                cardViewList[i].Set(CardDataRepository.GetCardData(cardInfo.CardName), cardInfo.Level);

                // Only named entries are counted: 12 entries with 3 named gives 3 and enables
                // detail and copy, while all-empty entries give 0 and disable both.
                ++cardCount;
            }

            // The current deck cannot be selected again.
            button.interactable = !data.IsCurrent;
            detailViewButton.interactable = cardCount > 0;
            copyDeckButton.interactable = cardCount > 0;
        }

        /// <summary>
        /// Dispatches the selection first, then closes the list through the callback if one was
        /// given.
        /// </summary>
        private void OnClickSelectDeckButton()
        {
            new SelectDeck()
            {
                Index = data.Index
            }.Dispatch();

            if (data.OnClose != null)
                data.OnClose();

            SoundModule.PlayUISound(UISound.Click, this.button.gameObject);
        }

        /// <summary>
        /// Deletion happens only through OnDeleteConfirmed, which the dialogue calls on confirm; no
        /// cancel action is set.
        /// </summary>
        private void OnClickDeleteDeckButton()
        {
            new ModalModule.OpenDialogueMessage()
            {
                Description = "Text/DeckEditor/NEW/AskBeforeDeletingDeck".TranslateText(),
                ConfirmText = "Text/Button/Confirm".TranslateText(),
                CancelText = "Text/Button/Cancel".TranslateText(),
                OnConfirmAction = OnDeleteConfirmed,
            }.Dispatch();

            SoundModule.PlayUISound(UISound.Click, this.deleteDeckButton.gameObject);
        }

        /// <summary>
        /// The rename popup starts from the display name, which may be a translated default rather
        /// than the stored deck name.
        /// </summary>
        private void OnChangeDeckName()
        {
            new ModalModule.OpenChangeDeckNamePopup()
            {
                Index = data.Index,
                DeckName = data.DeckInfo.GetDisplayName()
            }.Dispatch();

            SoundModule.PlayUISound(UISound.Click, this.changeDeckNameButton.gameObject);
        }

        private void OnClickDetailViewButton()
        {
            new ModalModule.OpenDeckDetailViewPopup()
            {
                DeckInfo = data.DeckInfo
            }.Dispatch();

            SoundModule.PlayUISound(UISound.Click, this.detailViewButton.gameObject);
        }

        /// <summary>
        /// Copying hands OnClose over as OnComplete instead of closing the list now.
        /// </summary>
        private void OnCopyDeckButton()
        {
            new CopyDeck()
            {
                Index = data.Index,
                OnComplete = data.OnClose
            }.Dispatch();

            SoundModule.PlayUISound(UISound.Click, this.copyDeckButton.gameObject);
        }

        private void OnDeleteConfirmed()
        {
            new DeleteDeck()
            {
                Index = data.Index
            }.Dispatch();
        }
    }
}
