/*
 * One deck row in the drop-down. It shows the leader card, the deck name, the count of filled
 * slots and selector states, and it raises delete or copy messages. SetData stores the index and
 * the close callback, which the delete and copy callbacks use later. Delete first opens a
 * confirmation dialogue and dispatches DeleteDeck only on confirm. Copy dispatches CopyDeck at
 * once, with the close callback as its OnComplete.
 */
using System;
using static ClientMV.Data.DB;
using ClientMV.Sound;
using ClientMV.UI.StateSelector;
using ClientMV.UI.Modal;
using EvtaRel;
using Melvezo;
using UnityEngine;
using UnityEngine.UI;
using DeckType = ClientMV.DeckEditor.DeckType;

namespace ClientMV.UI
{
    public class DeckSelectItem : MVUIPartBehaviour
    {
        [SceneObject("./")]
        private StateSelector_V3 selector;
        [SceneObject("./")]
        private Button button;
        [SceneObject("./Button_Delete")]
        private Button deleteDeckButton;
        [SceneObject("./Button_DuplicateDeck")]
        private Button copyDeckButton;
        [SceneObject("./CARD_Leader")]
        private CardView cardView;
        [SceneObject("./Text_DeckName")]
        private Text deckNameText;
        [SceneObject("./Text_Quantity")]
        private Text cardCountText;
        private int index;
        private Action onClose;

        protected override void Awake()
        {
            base.Awake();
            // This listener only plays the click sound. The selection listener is added in
            // SetData, once the index and callback are known.
            this.button.onClick.AddListener(() =>
            {
                SoundModule.PlayUISound(UISound.Click, this.button.gameObject);
            });
            this.deleteDeckButton.onClick.AddListener(this.DeleteButtonCallback);
            this.copyDeckButton.onClick.AddListener(this.CopyButtonCallback);
        }

        public void SetData(DeckInfo deckInfo, int index, bool isSelect, bool isDeckEditor, Action<int> onSelect, Action onClose)
        {
            this.index = index;
            this.onClose = onClose;
            // The current deck's row cannot be clicked, so choosing it again does nothing.
            this.button.interactable = !isSelect;
            // Each SetData call adds another listener and none is removed here. The drop-down
            // creates fresh items for every build, so each item gets one.
            this.button.onClick.AddListener(() => { onSelect(index); });

            // Completeness is judged by DeckValidHelper against DeckType.Default, the same rule
            // the drop-down uses to hide decks outside the editor.
            this.selector.Set(!DeckValidHelper.IsValid(deckInfo.Cards, DeckType.Default) ? "Incomplete" : "Complete");
            this.selector.Set(!isSelect ? "Normal" : "Selected");
            this.selector.Set(!isDeckEditor ? "Uneditable" : "Editable");

            this.cardView.Set(CardDataRepository.GetCardData(deckInfo.LeaderCard));
            this.deckNameText.text = deckInfo.GetDisplayName();
            // Counts only entries with a non-empty CardName, against a fixed 12. Example: 9 named
            // and 3 empty entries show "9/12".
            this.cardCountText.text = $"{deckInfo.Cards.FindAll((cardInfo) => !string.IsNullOrEmpty(cardInfo.CardName)).Count}/{12}";
        }

        private void DeleteButtonCallback()
        {
            SoundModule.PlayUISound(UISound.Click, this.deleteDeckButton.gameObject);
            new ModalModule.OpenDialogueMessage()
            {
                Description = LocalizationDataRepository.TranslateText("Text/DeckEditor/NEW/AskBeforeDeletingDeck"),
                ConfirmText = LocalizationDataRepository.TranslateText("Text/Button/Confirm"),
                CancelText = LocalizationDataRepository.TranslateText("Text/Button/Cancel"),
                OnConfirmAction = this.ConfirmDeleteDeck,
            }.Dispatch();
        }

        private void CopyButtonCallback()
        {
            SoundModule.PlayUISound(UISound.Click, this.copyDeckButton.gameObject);
            new CopyDeck()
            {
                // Index is the deck's position in the full deck list, as passed in by the
                // drop-down.
                Index = this.index,
                OnComplete = this.onClose,
            }.Dispatch();
        }

        private void ConfirmDeleteDeck()
        {
            new DeleteDeck()
            {
                Index = this.index
            }.Dispatch();
        }

        public class DeleteDeck : MessageBase
        {
            public int Index;
        }

        public class CopyDeck : MessageBase
        {
            public int Index;
            public Action OnComplete;
        }
    }
}
