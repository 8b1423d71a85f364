/*
 * Shows and edits the current deck in the deck editor. It keeps the deck name, leader and card
 * list from scene messages, mirrors them into the card slots found under the list root, and turns
 * its buttons into popup or dialogue messages. A ChangeDeck message either fills the slots at once
 * or runs a flip-back, swap, flip-over animation, and Dragable is false while that runs.
 * ChangeDeck and UpdateDeckCard enable the detail view and auto-complete buttons from the same
 * counts. deckCardList is only assigned by ChangeDeck, so UpdateDeckCard and GetDeckCardListCount
 * rely on a ChangeDeck having arrived first.
 */
using System.Linq;
using System.Collections.Generic;
using Melvezo;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using ClientMV.DeckEditor;
using ClientMV.UI.Modal;
using static ClientMV.UI.Modal.ModalModule;
using ClientMV.Localization;
using ClientMV.UI.StateSelector;
using ClientMV.Sound;
using IxmeZa;

namespace ClientMV.UI.DeckEditor
{        
    using static ClientMV.Data.DB;
    public class DeckContainer : MVUIPartBehaviour
    {
        public class Initialize : MessageBase
        {
            public DeckType DeckType;
            public bool IsNewLeader;
        }

        public class DeleteDeck : MessageBase { }

        public class AutoCompleteDeck : MessageBase { }

        private string deckName;
        private EvtaRel.Data.CardData leaderCardData;
        /// <summary>
        /// Indexed in parallel with cardSlotList, so element i goes into slot i and null means an
        /// empty slot. The list needs at least as many entries as there are slots.
        /// </summary>
        private List<CardElement> deckCardList;

        [Melvezo.SceneObject("./DeckCardList")]
        private Transform cardListRoot;
        /// <summary>
        /// Slots are kept in the order GetComponentsInChildren returns them, and that order is what
        /// deck list indices map to.
        /// </summary>
        private List<DeckCardSlot> cardSlotList;

        [Melvezo.SceneObject("./Leader")]
        private LeaderCardSlot leaderSlot;
        [Melvezo.SceneObject("./LeaderSelectButton")]
        private Button leaderSelectButton;
        [Melvezo.SceneObject("./LeaderSelectButton")]
        private StateSelector_V3 leaderButtonSelector;
        [Melvezo.SceneObject("./LeaderHp/LeaderHpText")]
        private Text leaderHpText;

        [Melvezo.SceneObject("./Button_DeckSelect/Text")]
        private Text deckSelectButtonText;
        [Melvezo.SceneObject("./Button_DeckSelect")]
        private Button deckSelectButton;
        [Melvezo.SceneObject("./Button_EditDeckName")]
        private Button changeDeckNameButton;
        [Melvezo.SceneObject("./DeleteDeckButton")]
        private Button deleteDeckButton;
        [Melvezo.SceneObject("./AutoCompleteButton")]
        private Button autoCompleteButton;
        [Melvezo.SceneObject("./DeckDetailViewButton")]
        private Button detailViewButton;
        [Melvezo.SceneObject("./WarningText")]
        private Text warningText;

        private DeckValidType deckValidType;

        private DeckType deckType;

        /// <summary>
        /// Set to true in Awake, false while the ChangeDeck animation runs, and true again when it
        /// completes.
        /// </summary>
        public bool Dragable
        {
            get;
            private set;
        }

        protected override void Awake()
        {
            base.Awake();
            cardSlotList = new List<DeckCardSlot>(cardListRoot.GetComponentsInChildren<DeckCardSlot>());

            this.deckSelectButton.onClick.AddListener(() =>
            {
                new OpenDeckSelectDropdownPopup()
                {
                    // The popup receives the button's screen position from the main camera
                    // together with the button's local rect.
                    startPosition = Camera.main.WorldToScreenPoint(deckSelectButton.transform.position),
                    Rect = (deckSelectButton.transform as RectTransform).rect,
                    useButton = true,
                }.Dispatch();

                SoundModule.PlayUISound(UISound.Click, deckSelectButton.gameObject);
            });

            this.changeDeckNameButton.onClick.AddListener(() =>
            {
                new OpenChangeDeckNamePopup() { DeckName = this.deckName }.Dispatch();

                SoundModule.PlayUISound(UISound.Click, changeDeckNameButton.gameObject);
            });

            this.leaderSelectButton.onClick.AddListener(() =>
            {
                // The leader name sent comes from the card data set by the last ChangeLeader
                // message.
                new DeckEditorSceneModule.CallLeaderSelectPopup() { CurrentLeaderName = this.leaderCardData.name }.Dispatch();
                // Opening the leader popup also clears the new-leader mark, both through the
                // message and on this button's selector.
                new ReddotMessage.RemoveLeaderIndicatorMessage().Dispatch();
                leaderButtonSelector.Set(ReddotIndicator.ReddotIndicatorModule.NEW_MARK_OFF);

                SoundModule.PlayUISound(UISound.Click, leaderSelectButton.gameObject);

            });

            this.deleteDeckButton.onClick.AddListener(() =>
            {
                new OpenDialogueMessage()
                {
                    Description = LocalizationDataRepository.TranslateText("Text/DeckEditor/NEW/AskBeforeDeletingDeck"),
                    ConfirmText = LocalizationDataRepository.TranslateText("Text/Button/Confirm"),
                    CancelText = LocalizationDataRepository.TranslateText("Text/Button/Cancel"),
                    OnConfirmAction = () => { new DeleteDeck().Dispatch(); },
                }.Dispatch();

                SoundModule.PlayUISound(UISound.Click, deleteDeckButton.gameObject);
            });

            this.autoCompleteButton.onClick.AddListener(() =>
            {                
                new OpenDialogueMessage()
                {
                    Description = LocalizationDataRepository.TranslateText("Text/AutoDeck/noticeMessage"),
                    ConfirmText = LocalizationDataRepository.TranslateText("Text/Button/Yes"),
                    CancelText = LocalizationDataRepository.TranslateText("Text/Button/No"),
                    OnConfirmAction = () => { new AutoCompleteDeck().Dispatch(); },                    
                }.Dispatch();

                SoundModule.PlayUISound(UISound.Click, autoCompleteButton.gameObject);
            });

            this.detailViewButton.onClick.AddListener(() =>
            {
                new OpenDeckDetailViewPopup() { DeckType = this.deckType }.Dispatch();

                SoundModule.PlayUISound(UISound. Click, detailViewButton.gameObject);
            });

            this.Dragable = true;
        }

        [Melvezo.Handler]
        void Handler(Initialize msg)
        {
            this.deckType = msg.DeckType;

            this.leaderButtonSelector.Set(msg.IsNewLeader ? ReddotIndicator.ReddotIndicatorModule.NEW_MARK_ON : ReddotIndicator.ReddotIndicatorModule.NEW_MARK_OFF);
        }

        /// <summary>
        /// Lets the first ChangeDeck fill the slots directly without animation. Later ones animate
        /// unless low-quality graphics are on.
        /// </summary>
        bool isFirst = true;
        [Melvezo.Handler]
        void Handler(DeckEditorSceneModule.ChangeDeckName msg)
        {
            this.deckName = msg.DeckName;
            this.deckSelectButtonText.text = msg.DeckName;
        }

        [Melvezo.Handler]
        void Handler(DeckEditorSceneModule.ChangeLeader msg)
        {
            this.leaderCardData = CardDataRepository.GetCardData(msg.LeaderName);
            leaderSlot.SetLeader(leaderCardData);
            
            FontManager.CheckDefaultFont(leaderHpText).text = msg.LeaderHP.ToString();

            if (msg.PlayVoice)
            {
                // A voice plays only when the message asks for it and the pool returns a selection
                // for this leader name.
                VoiceHelper.SelectedVoice selectedVoice = VoiceHelper.SelectFromVoicePool(msg.LeaderName);
                if (selectedVoice != null)
                {
                    VoiceHelper.PlayVoiceAnywhere(selectedVoice.LeaderName, selectedVoice.VoiceType, selectedVoice.VoiceIndex);
                }
            }
        }

        [Melvezo.Handler]
        void Handler(DeckEditorSceneModule.ChangeDeck msg)
        {
            this.deckName = msg.DeckName;
            this.deckCardList = msg.CardElemList;
            this.deckSelectButtonText.text = deckName;

            // Null entries are empty slots, so this counts filled slots.
            int cardCount = deckCardList.FindAll(card => card != null).Count;
            detailViewButton.interactable = (cardCount > 0);

            // Counts filled slots holding a character card whose cost is 0.
            int zeroCostCharNum = deckCardList.FindAll(card => { return ((card != null) && (card.CardData.cost == 0) && EvtaRel.Data.CardTypeExt.IsCharacterCard(card.CardData.cardType)); }).Count;
            int needCount = 3 - zeroCostCharNum;
            int restCount = 12 - cardCount;

            // Auto-complete is enabled only when the deck is not full and the free slots can still
            // hold the zero-cost characters missing toward three. Example: 10 cards with one
            // zero-cost character gives need 2 and rest 2, so the button stays enabled. With 11
            // cards and none, need is 3 and rest is 1, so it is disabled. With three or more such
            // characters, need is zero or negative and only a full deck disables it.
            autoCompleteButton.interactable = !((cardCount == 12) || (restCount < needCount));

            var isLowQuality = GraphicsConfig.IsLowQuality;
            // Sets every slot at once with no animation.
            if (isFirst || isLowQuality)
            {
                for (int i = 0; i < cardSlotList.Count; i++)
                    cardSlotList[i].SetCard(deckCardList[i]);

                isFirst = false;
            }
            else
            {
                // Any sequence stored under this component's hash code by an earlier call is
                // passed to Kill before a new one is built and stored at the end, so two deck
                // changes do not animate the slots together.
                ActiveTweenPool.Instance.Kill(this.GetHashCode());
                var flipBack = DOTween.Sequence();
                // Each slot's flip starts one Interval after the previous one; for example, slot 3
                // starts at 3 * Interval. Slots whose new entry is empty flip to the empty side,
                // and filled ones flip to the back.
                for (int i = 0; i < cardSlotList.Count; i++)
                {
                    var slot = cardSlotList[i];
                    Sequence slotSeq;
                    if (deckCardList[i] == null)
                    {
                        slotSeq = slot.GetFlipEmptySequence(false);
                    }
                    else
                    {
                        slotSeq = slot.GetFlipBacksideSequence(false);
                    }
                    flipBack.Insert(i * CardAnimationEx.Interval, slotSeq);
                }

                var wait = DOTween.Sequence();
                // A do-nothing tween used as a pause of Delay length. After it, the callback swaps
                // in the new card data while the slots are turned away.
                wait.Append(DOTween.To(() => 0f, v => { }, 0, CardAnimationEx.Delay));
                wait.AppendCallbackFix(() =>
                {
                    // The lambda reads the deckCardList field when it fires, so it uses whatever
                    // list is current at that moment.
                    for (int i = 0; i < cardSlotList.Count; i++)
                        cardSlotList[i].SetCard(deckCardList[i]);
                });

                var flipOver = DOTween.Sequence();
                // The page-turn sound plays once, and only when the first slot of the new deck
                // holds a card.
                if (deckCardList[0] != null)
                    flipOver.AppendCallbackFix(() =>
                    {
                        SoundModule.PlaySoundGroup("UI_Page_TurnOver", 1f, 0.95F, 0.2f);
                    });
                flipOver.Append(DOTween.To(() => 0f, v => { }, 0, 0.00001f));
                // Only filled slots flip to their front, staggered by the same Interval as the
                // back flips.
                for (int i = 0; i < cardSlotList.Count; i++)
                {
                    if (deckCardList[i] != null)
                        flipOver.Insert(i * CardAnimationEx.Interval, cardSlotList[i].GetFlipFrontsideSequence());
                }

                // The back flip, pause and front flip run one after another inside this outer
                // sequence, which controls Dragable.
                var seq = DOTween.Sequence();
                seq.OnStart(() =>
                {
                    Dragable = false;
                });
                seq.Append(flipBack);
                seq.Append(wait);
                seq.Append(flipOver);
                seq.OnComplete(() =>
                {
                    Dragable = true;
                });
                seq.Play();
                ActiveTweenPool.Instance.Add(this.GetHashCode(), seq);
            }
        }

        [Melvezo.Handler]
        void Handler(DeckEditorMessage.UpdateDeckCard msg)
        {
            // Only one slot changes: the list entry and the slot are updated together, the slot
            // plays its scale-down, and the button states are recomputed the same way as in
            // ChangeDeck.
            this.deckCardList[msg.SlotIndex] = msg.CardElement;
            this.cardSlotList[msg.SlotIndex].SetCard(msg.CardElement);
            this.cardSlotList[msg.SlotIndex].PlayCardScaleDown();

            int cardCount = deckCardList.FindAll(card => card != null).Count;
            detailViewButton.interactable = (cardCount > 0);

            int zeroCostCharNum = deckCardList.FindAll(card => { return ((card != null) && (card.CardData.cost == 0) && EvtaRel.Data.CardTypeExt.IsCharacterCard(card.CardData.cardType)); }).Count;
            int needCount = 3 - zeroCostCharNum;
            int restCount = 12 - cardCount;

            autoCompleteButton.interactable = !((cardCount == 12) || (restCount < needCount));
        }

        [Melvezo.Handler]
        void Handler(DeckEditorUI.DragBinderCard msg)
        {
            // Ignores drag messages until Awake has built the slot list.
            if (null == this.cardSlotList)
                return;

            foreach (DeckCardSlot cardSlot in cardSlotList)
            {                
                cardSlot.ShowDragEffect(msg.IsDrag);
            }
        }

        [Melvezo.Handler]
        void Handler(DeckValidHelper.UpdateDeckValid msg)
        {
            deckValidType = msg.DeckValidType;

            // For IsNotFull, the message shows how many cards are missing; for example, ValidCount
            // 12 and CurrentCount 9 fill in 3. Valid and any unlisted type clear the text.
            switch (deckValidType)
            {
                case DeckValidType.Valid:
                    FontManager.CheckDefaultFont(warningText).text = string.Empty;
                    break;
                case DeckValidType.IsNotFull:
                    FontManager.CheckDefaultFont(warningText).text = string.Format(LocalizationDataRepository.TranslateText("Text/DeckEditor/DeckValidType/Waring/IsNotFull"), msg.ValidCount-msg.CurrentCount);
                    break;
                case DeckValidType.ZeroCostCharacterLack:
                    FontManager.CheckDefaultFont(warningText).text = string.Format(LocalizationDataRepository.TranslateText("Text/DeckEditor/DeckValidType/Waring/CharacterCardLack"));
                    break;
                default:
                    FontManager.CheckDefaultFont(warningText).text = string.Empty;
                    break;
            }
        }

        public class GetDeckListCardSlot : QueryBase
        {
            public string CardName;
            [QueryReply]
            public DeckCardSlot DeckCardSlot;
        }

        /// <summary>
        /// Returns true with the first matching slot, in slot order, whose card name equals
        /// CardName. Empty slots are skipped, and false with no reply set means no slot holds that
        /// card.
        /// </summary>
        [Melvezo.Handler]
        bool Handler(GetDeckListCardSlot msg)
        {
            foreach (DeckCardSlot cardSlot in cardSlotList)
            {
                var data = cardSlot.CardData;
                if (data != null)
                {                    
                    if (data.name == msg.CardName)
                    {
                        msg.DeckCardSlot = cardSlot;
                        return true;
                    }
                }
            }
            return false;
        }

        public int GetDeckCardListCount()
        {
            // Counts filled slots, since null entries are empty.
            return deckCardList.FindAll(card => card != null).Count;
        }
    }
}
