/*
 * Runs the deck editor scene: it keeps the player's owned cards (the binder), a filtered and
 * sorted view of them, and the slot list of the deck being edited, then turns UI messages into
 * deck changes that go to DeckModule. Initialize picks a helper for the deck type, builds the
 * binder, resolves the stored deck against it and sends the first UI state. Deck slots hold the
 * same CardElement objects as the binder, so a slot edit must also update that element's IsInDeck
 * flag. Each edit then sends slot or binder update messages and ends with SaveDeck. Most
 * multi-deck actions only run for the Default deck type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using Melvezo;
using ClientMV;
using EvtaRel;
using EvtaRel.Data;
using static Melvezo.ToyModule;
using ClientMV.Data;
using ClientMV.Protocol;
using ClientMV.ReddotIndicator;
using ClientMV.UI;
using ClientMV.UI.DeckEditor;
using ClientMV.UI.Modal;
using static ClientMV.UI.Modal.ModalModule;
using SELRINOR.Network;
using CardSortPopup = ClientMV.UI.CardSortPopup;
using FilterType = ClientMV.UI.FilterType;

namespace ClientMV.DeckEditor
{
    using static ClientMV.Data.DB;
    /// <summary>
    /// Module whose handlers react to deck editor UI messages, deck and card module updates, and
    /// popup results. Its lists are rebuilt whenever cards or the current deck change.
    /// </summary>
    public class DeckEditorSceneModule : Module
    {
        /// <summary>
        /// DeckModule stores every deck, tracks CurrentDeckIndex and takes the rename, add, delete
        /// and submit requests made here.
        /// </summary>
        [Injection] private DeckModule deckModule;
        [Injection] private CardModule cardModule;
        [Injection] private LoginModule loginModule;
        [Injection] private ServerDataModule serverData;
        [Injection] private ReddotIndicatorModule indicatorModule;
        [Injection] private PlayerPrefsModule playerPrefsModule;

        /// <summary>
        /// Set once in Initialize. Handlers for selecting, creating, copying, renaming and deleting
        /// decks return early unless this is DeckType.Default.
        /// </summary>
        private DeckType deckType;
        private SortType sortType;
        /// <summary>
        /// May be null. FilterBinder only filters when it is set and UseFilter is true.
        /// </summary>
        private FilterData filterData;
        /// <summary>
        /// Full owned card list from the helper. AddToDeck, RemoveFromDeck and UpdateCard index it
        /// with a CardElement.Index, so each element's Index must equal its position.
        /// </summary>
        private List<CardElement> binderCardList;
        /// <summary>
        /// Rebuilt as a new list by FilterBinder and holds the same element objects as
        /// binderCardList.
        /// </summary>
        private List<CardElement> filteredCardList;
        
        private string leaderName;
        /// <summary>
        /// One entry per deck slot, with null for an empty slot. Entries are the binder's objects,
        /// so IsInDeck set through either list is seen in both.
        /// </summary>
        private List<CardElement> deckCardList;

        private DeckEditorHelper deckEditorHelper;
        /// <summary>
        /// One instance reused for every auto-complete and binder refresh.
        /// </summary>
        private DeckAutoCompleteHelper autoDeckHelper = new DeckAutoCompleteHelper();

        #region Message

        /// <summary>
        /// Sent only after the server rename succeeds. Index is the deck that was renamed, which
        /// may differ from the current deck.
        /// </summary>
        public class ChangeDeckName : MessageBase
        {
            public int Index;
            public string DeckName;
        }

        /// <summary>
        /// Sent when a deck is loaded and when a new leader is picked. PlayVoice is true for a
        /// leader pick or a deck switch through UpdateCurrentDeck.
        /// </summary>
        public class ChangeLeader : MessageBase
        {
            public string LeaderName;
            public int LeaderHP;
            public bool PlayVoice;
        }

        /// <summary>
        /// CardElemList is the live deckCardList, empty slots included as null.
        /// </summary>
        public class ChangeDeck : MessageBase
        {
            public string DeckName;
            public List<CardElement> CardElemList;
        }

        /// <summary>
        /// CardElementList is the filtered view. TotalCardCount is the unfiltered binder size, so
        /// the UI can show both counts.
        /// </summary>
        public class ChangeBinder : MessageBase
        {
            public List<CardElement> CardElementList;
            public int TotalCardCount;
        }

        /// <summary>
        /// Query answered by the ViewButtons handler, which fills the three flags for the given
        /// rarity.
        /// </summary>
        public class ViewButtons : QueryBase
        {
            public CardRarity Rarity;

            public bool ViewUpgradeButton;
            public bool ViewDecomposeButton;
            public bool VIewGetInfoButton;
        }

        /// <summary>
        /// Filled from the helper, so each deck type can expose its own filter set.
        /// </summary>
        public class GetUsedFilterList : QueryBase
        {
            public List<FilterType> UsedFilterList;
        }

        /// <summary>
        /// Asks this module to open the leader popup with the leader list for the current deck
        /// type.
        /// </summary>
        public class CallLeaderSelectPopup : MessageBase
        {
            public string CurrentLeaderName;
        }

        /// <summary>
        /// Answered with the set of seasons known to the client plus any season found on an owned
        /// card.
        /// </summary>
        public class GetSeasonList : QueryBase
        {
            public List<string> SeasonList;
        }

        #endregion
        
        /// <summary>
        /// Returns the live list reference. FilterBinder replaces it, so callers holding an older
        /// reference keep the stale list.
        /// </summary>
        public List<CardElement> FilteredCardList
        {
            get { return filteredCardList; }
        }

        /// <summary>
        /// Live slot list. A null entry means an empty slot.
        /// </summary>
        public List<CardElement> DeckCardList
        {
            get { return deckCardList; }
        }
        
        /// <summary>
        /// Builds all scene state for one deck type, in a fixed order, and then tells the binder
        /// and deck UI to initialize.
        /// </summary>
        public void Initialize(DeckType deckType)
        {
            this.deckType = deckType;

            // Each deck type gets its own helper for binder contents, leaders, filters and button
            // visibility. An unknown type falls back to the default helper.
            switch (this.deckType)
            {
                case DeckType.Default:
                    deckEditorHelper = new DeckEditorHelper();
                    break;
                case DeckType.Laboratory_Arena:
                    deckEditorHelper = new DeckEditorHelper_LabArena();
                    break;
                case DeckType.Blitz:
                    deckEditorHelper = new DeckEditorHelper_Blitz();
                    break;
                case DeckType.Elimination:
                    deckEditorHelper = new DeckEditorHelper_Elimination();
                    break;
                default:
                    deckEditorHelper = new DeckEditorHelper();
                    break;
            }

            // Filter and sort must be loaded before InitializeBinder, because FilterBinder and
            // SortBinder read both fields.
            filterData = deckEditorHelper.LoadFilterData();
            sortType = deckEditorHelper.LoadSortData();

            // The order matters. InitializeDeck looks deck card names up in binderCardList, and
            // SetBinder reads deckCardList, so each step depends on the one before it.
            InitializeBinder();
            InitializeDeck(deckModule.GetDeckInfo(deckType));
            SetBinder();
            
            // Queues the name of every binder card flagged as new on CardModule's RemoveNewCards
            // list, so opening the editor counts as having seen them.
            cardModule.RemoveNewCards.AddRange(binderCardList.Where(x => x.IsNewCard).Select(x => x.CardData.name));
            
            var uiInit = new ClientMV.UI.DeckEditor.BinderContainer.Initialize();
            uiInit.SortType = sortType;
            uiInit.FilterData = filterData;
            uiInit.Dispatch();

            var deckInit = new ClientMV.UI.DeckEditor.DeckContainer.Initialize();
            deckInit.DeckType = deckType;
            // The deck container shows a new-leader mark when the indicator data has any leader
            // status entry.
            deckInit.IsNewLeader = indicatorModule.IndicatorData.LeaderStatus.Count > 0;
            deckInit.Dispatch();
            
            new ReddotMessage.RemoveCardIndicatorMessage().Dispatch();

            // Sends a placement request with the ID EnterMyCards each time the editor is opened.
            var createTapjoyPlacement = new CreateTapjoyPlacement();
            createTapjoyPlacement.placementID = "EnterMyCards";
            createTapjoyPlacement.Dispatch();
            
            // Last step. The history entry and its back action depend on deckType.
            PushHistory();
        }

        // 덱 편집 장면(DeckEditor, ContentsDeckEditor)의 ModuleSetup 이 등록하면 그 상태의 덱을 엽니다
        public override void OnRegistered()
        {
            // Only the ContentsDeckEditor state opens a contents deck type. Every other state
            // opens the Default deck.
            var stateModule = GameSystem.FindModule<MVStateModule>();
            Initialize(stateModule.CurrentState == MVStateModule.State.ContentsDeckEditor ? stateModule.ContentsDeckType : DeckType.Default);
        }

        /// <summary>
        /// On leaving a Default editor whose current deck is invalid, the player is kept from
        /// holding no usable deck. If another valid deck exists, an all-empty current deck is
        /// deleted and the current deck is reset. Otherwise the last valid deck cached in
        /// PlayerPrefs is restored and submitted. The profile image is then updated from the
        /// current deck's leader in every case.
        /// </summary>
        public override void OnUnregistering()
        {
            if (deckType == DeckType.Default)
            {
                if (DeckValidHelper.CheckDeckValid(ToCardInfoList(deckCardList), deckType) !=
                    DeckValidType.Valid)
                {
                    // Example: the current deck is empty and invalid and deck 0 is valid. The
                    // empty deck is deleted, and InitCurrentDeck runs in the delete callback.
                    if (deckModule.GetDeckInfoList().Exists((deckInfo) =>
                        DeckValidHelper.IsValid(deckInfo.Cards, deckType)))
                    {
                        if (!deckCardList.Exists((cardElement) => cardElement != null))
                        {
                            deckModule.DeleteDeckList(deckModule.CurrentDeckIndex, () =>
                            {
                                deckModule.InitCurrentDeck(deckType);
                            });
                        }
                        else
                        {
                            deckModule.InitCurrentDeck(deckType);
                        }
                    }
                    else if (!playerPrefsModule.GetString("ValidDeckCardList").IsNullOrEmpty())
                    {
                        // InitializeDeck writes this cache each time it loads a valid deck. The
                        // stored names are resolved against the binder like a normal deck load,
                        // and any name not owned becomes an empty slot.
                        string playerPrefsCardListStr = playerPrefsModule.GetString("ValidDeckCardList");
                        List<string> playerPrefsCardList =
                            JsonConvert.DeserializeObject<List<string>>(playerPrefsCardListStr);

                        List<CardElement> playerPrefDeckCardList = new List<CardElement>();

                        foreach (string cardName in playerPrefsCardList)
                        {
                            int cardIndex =
                                binderCardList.FindIndex(x => x.CardData.name == cardName);

                            if (cardIndex == -1)
                            {
                                playerPrefDeckCardList.Add(null);
                            }
                            else
                            {
                                CardElement card = binderCardList[cardIndex];
                                card.IsInDeck = true;

                                playerPrefDeckCardList.Add(card);
                            }
                        }

                        // The leader comes from the same cache, so the restored deck keeps the
                        // leader it had when it was valid.
                        leaderName = playerPrefsModule.GetString("ValidDeckLeader");
                        deckCardList = playerPrefDeckCardList;

                        // Submits the restored slots and leader to CurrentDeckIndex, which
                        // overwrites the invalid deck.
                        SaveDeck();
                    }
                }
            }

            if (deckModule.CurrentDeckInfo != null)
            {
                // Skipped when DeckModule has no current deck, for example after the current deck
                // was just deleted.
                loginModule.SetProfileImage(deckModule.CurrentDeckInfo.LeaderCard);
            }
        }
        
        /// <summary>
        /// CardView asks whether it is shown in Blitz. The answer is true only for the Blitz deck
        /// type.
        /// </summary>
        [Handler]
        bool Handler(CardView.IsBlitzMode msg)
        {
            return deckType == DeckType.Blitz;
        }

        /// <summary>
        /// A null rarity takes the helper's flags as they are. A rarity with no enhancement entries
        /// hides the upgrade button, and a rarity missing from the rarity table hides the decompose
        /// button. The info button always follows the helper.
        /// </summary>
        [Handler]
        bool Handler(ViewButtons msg)
        {
            if (msg.Rarity == null || CardLevelEnhanceDataRepository.EnhanceTable[msg.Rarity].Any())
            {
                msg.ViewUpgradeButton = deckEditorHelper.ViewUpgradeButton;
            }
            else
            {
                msg.ViewUpgradeButton = false;
            }

            if (msg.Rarity == null || CardRarityDataRepository.Data.ContainsKey(msg.Rarity))
            {
                msg.ViewDecomposeButton = deckEditorHelper.ViewDecomposeButton;
            }
            else
            {
                msg.ViewDecomposeButton = false;
            }

            msg.VIewGetInfoButton = deckEditorHelper.VIewGetInfoButton;

            return true;
        }

        [Handler]
        bool Handler(GetUsedFilterList msg)
        {
            msg.UsedFilterList = deckEditorHelper.UsedFilterList;

            return true;
        }
        
        /// <summary>
        /// Merges the season collection names with the seasons of owned cards. The HashSet drops
        /// duplicates, so a season in both sources appears once. The resulting list order is not
        /// guaranteed.
        /// </summary>
        [Handler]
        bool Handler(GetSeasonList msg)
        {
            HashSet<string> seasonSet = new HashSet<string>();

            // ClientMV에 저장되어있는 모든 Season을 Set에 선추가
            foreach(var collectionData in CollectionDataRepository.CollectionDictionary.Values.Where(x => x.Type == CollectionType.SeasonCard))
            {
                seasonSet.Add(collectionData.Name);
            }
            
            // 바인더 리스트에 있는 카드들의 시즌을 Set에 추가
            foreach(var cardElement in binderCardList)
            {
                seasonSet.Add(cardElement.CardData.season);
            }
            
            msg.SeasonList = seasonSet.ToList();

            return true;
        }

        /// <summary>
        /// Only the Default type tracks several decks. The deck is reloaded with playVoice true so
        /// the new leader's voice plays.
        /// </summary>
        [Handler]
        void Handler(DeckModule.UpdateCurrentDeck msg)
        {
            if (deckType != DeckType.Default)
            {
                return;
            }

            deckModule.CurrentDeckIndex = msg.Index;
            InitializeDeck(deckModule.CurrentDeckInfo, true);
        }

        /// <summary>
        /// The dropdown and the detail list both route through SelectDeck, which handles the
        /// empty-deck warning.
        /// </summary>
        [Handler]
        void Handler(DeckSelectDropdownPopup.SelectDeck msg)
        {
            SelectDeck(msg.Index);
        }

        [Handler]
        void Handler(DeckSelectDetailItem.SelectDeck msg)
        {
            SelectDeck(msg.Index);
        }

        /// <summary>
        /// Picking the current leader again does nothing, which avoids a needless submit. Otherwise
        /// the deck is saved with the new leader before the UI is told about it.
        /// </summary>
        [Handler]
        void Handler(LeaderScrollItem.SelectLeader msg)
        {
            if (leaderName == msg.LeaderName)
            {
                return;
            }

            leaderName = msg.LeaderName;
            SaveDeck();

            var msgChangeLeader = new ChangeLeader();
            msgChangeLeader.LeaderName = leaderName;
            msgChangeLeader.LeaderHP = deckModule.LeaderHp(leaderName, 0, deckType);
            msgChangeLeader.PlayVoice = true;
            msgChangeLeader.Dispatch();
        }

        [Handler]
        void Handler(CallLeaderSelectPopup msg)
        {
            // The leader list comes from the helper, so each deck type offers its own leaders.
            var openLeaderSelectPopup = new OpenLeaderSelectPopup();
            openLeaderSelectPopup.DeckType = deckType;
            openLeaderSelectPopup.CurrentLeaderName = msg.CurrentLeaderName;
            openLeaderSelectPopup.LeaderDataList = deckEditorHelper.GetLeaderList();
            openLeaderSelectPopup.Dispatch();
        }

        /// <summary>
        /// Needs the Default type and room under the deck limit. If the current deck has no cards,
        /// the player is asked first; confirming deletes the empty deck and creates the new one in
        /// the delete callback, and cancelling does nothing.
        /// </summary>
        [Handler]
        void Handler(DeckSelectDropdownPopup.CreateNewDeck msg)
        {
            if (deckType != DeckType.Default)
            {
                return;
            }

            if (!IsCreateDeck())
            {
                return;
            }

            if (!deckCardList.Exists((cardElement) => cardElement != null))
            {
                var deckHaveNoCardActionWarning = new OpenDialogueMessage();
                deckHaveNoCardActionWarning.Description =
                    LocalizationDataRepository.TranslateText(
                        "Text/DeckEditor/NEW/DeckHaveNoCard/MoveToAnotherDeck");
                deckHaveNoCardActionWarning.ConfirmText =
                    LocalizationDataRepository.TranslateText(
                        "Text/Button/Confirm");
                deckHaveNoCardActionWarning.CancelText =
                    LocalizationDataRepository.TranslateText(
                        "Text/Button/Cancel");
                deckHaveNoCardActionWarning.OnConfirmAction = () =>
                {
                    deckModule.DeleteDeckList(deckModule.CurrentDeckIndex, CreateNewDeck);
                };
                deckHaveNoCardActionWarning.Dispatch();
            }
            else
            {
                CreateNewDeck();
            }
        }

        /// <summary>
        /// Same rules as creating a deck. CopyDeck deals with the case where the current deck is
        /// empty.
        /// </summary>
        [Handler]
        void Handler(DeckSelectItem.CopyDeck msg)
        {
            if (deckType != DeckType.Default)
            {
                return;
            }

            if (!IsCreateDeck())
            {
                return;
            }

            CopyDeck(msg.Index, msg.OnComplete);
        }

        /// <summary>
        /// Same as the DeckSelectItem copy handler, but started from the detail list.
        /// </summary>
        [Handler]
        void Handler(DeckSelectDetailItem.CopyDeck msg)
        {
            if (deckType != DeckType.Default)
            {
                return;
            }

            if (!IsCreateDeck())
            {
                return;
            }

            CopyDeck(msg.Index, msg.OnComplete);
        }

        /// <summary>
        /// Validates the name, then renames through DeckModule. Later checks overwrite errorType,
        /// so the last failing check sets the message. Example: an empty name fails both Blank and
        /// Minimum, so the Minimum message is shown.
        /// </summary>
        [Handler]
        void Handler(ChangeDeckNamePopup.ChangeDeckName msg)
        {
            if (deckType != DeckType.Default)
            {
                return;
            }

            string errorType = string.Empty;

            if (CensoredWordDataRepository.IsCensoredChat(LocalizationDataRepository.TargetLanguage, msg.DeckName))
            {
                errorType = "Censored";
            }

            if (msg.DeckName.Replace(" ", string.Empty).IsNullOrEmpty())
            {
                errorType = "Blank";
            }

            if (msg.DeckName.Length < 1)
            {
                errorType = "Minimum";
            }

            if (!errorType.IsNullOrEmpty())
            {
                var deckNameError = new OpenDialogueMessage();
                // The error type is put into the localization key, so each failure has its own
                // text.
                deckNameError.Description =
                    LocalizationDataRepository.TranslateText(string.Format("Text/DeckEditor/NEW/DeckName/Error/{0}", errorType));
                deckNameError.ConfirmText =
                    LocalizationDataRepository.TranslateText("Text/Button/Confirm");
                deckNameError.Dispatch();

                return;
            }

            // An Index of -1 means the current deck.
            int index = msg.Index != -1 ? msg.Index : deckModule.CurrentDeckIndex;
            deckModule.RenameDeck(index, msg.DeckName, () =>
            {
                var updateDeckName = new ChangeDeckName();
                updateDeckName.Index = index;
                updateDeckName.DeckName = msg.DeckName;
                updateDeckName.Dispatch();
            });
        }

        /// <summary>
        /// Deletes the current deck, then falls back to deck 0 once the server confirms.
        /// </summary>
        [Handler]
        void Handler(DeckContainer.DeleteDeck msg)
        {
            if (deckType != DeckType.Default)
            {
                return;
            }
            
            DeleteDeck(deckModule.CurrentDeckIndex, () =>
            {
                deckModule.CurrentDeckIndex = 0;
                InitializeDeck(deckModule.CurrentDeckInfo);
            });
        }

        /// <summary>
        /// Works out the new current index before deleting, because decks after the removed one
        /// shift down. Example: current 3, delete 1 gives 2; delete 3 gives 0; delete 5 keeps 3.
        /// </summary>
        [Handler]
        void Handler(DeckSelectItem.DeleteDeck msg)
        {
            if (deckType != DeckType.Default)
            {
                return;
            }

            int curruentDeckIndex = deckModule.CurrentDeckIndex;
            if (curruentDeckIndex > msg.Index)
            {
                curruentDeckIndex -= 1;
            }
            else if (curruentDeckIndex == msg.Index)
            {
                curruentDeckIndex = 0;
            }
            
            DeleteDeck(msg.Index, () =>
            {
                deckModule.CurrentDeckIndex = curruentDeckIndex;
                InitializeDeck(deckModule.CurrentDeckInfo);

                var updateDeckSelectDropdownitem = new ClientMV.UI.DeckSelectDropdownPopup.UpdateData();
                updateDeckSelectDropdownitem.DeckInfoList = deckModule.GetDeckInfoList();
                updateDeckSelectDropdownitem.CurrentDeckIndex = curruentDeckIndex;
                updateDeckSelectDropdownitem.Dispatch();
            });
        }

        /// <summary>
        /// Same index rule as the DeckSelectItem delete, but the refreshed list goes to the detail
        /// popup instead of the dropdown.
        /// </summary>
        [Handler]
        void Handler(DeckSelectDetailItem.DeleteDeck msg)
        {
            if (deckType != DeckType.Default)
            {
                return;
            }
            
            int curruentDeckIndex = deckModule.CurrentDeckIndex;
            if (curruentDeckIndex > msg.Index)
            {
                curruentDeckIndex -= 1;
            }
            else if (curruentDeckIndex == msg.Index)
            {
                curruentDeckIndex = 0;
            }
            
            DeleteDeck(msg.Index, () =>
            {
                deckModule.CurrentDeckIndex = curruentDeckIndex;
                InitializeDeck(deckModule.CurrentDeckInfo);

                var updateDeckSelectDropdownitem = new ClientMV.UI.DeckSelectDetailPopup.UpdateData();
                updateDeckSelectDropdownitem.DeckInfoList = deckModule.GetDeckInfoList();
                updateDeckSelectDropdownitem.CurrentDeckIndex = curruentDeckIndex;
                updateDeckSelectDropdownitem.Dispatch();
            });
        }

        [Handler]
        void Handler(DeckContainer.AutoCompleteDeck msg)
        {
            AutoCompleteDeck();
        }

        /// <summary>
        /// UpdateCard swaps in a new element object, so the element is looked up again afterwards.
        /// The popup slot type is Binder when the card is in the current filtered view and
        /// OtherUserBinder when it is not.
        /// </summary>
        [Handler]
        void Handler(DeckEditorMessage.UpdateCardAndOpenDetailPopup msg)
        {
            UpdateCard(msg.CardName);

            CardElement cardElem = binderCardList.Find(cardElement => cardElement.CardData.name == msg.CardName);
            if (cardElem == null)
            {
                Debug.LogError("강화 후 결과로 받은 카드이름이 바인더에 존재하지않는 카드입니다.");
            }

            new OpenDeckEditorDetailCardPopup()
            {
                CardElement = cardElem,
                SlotType = filteredCardList.Exists(x => x == cardElem)
                    ? DeckEditorCardSlot.SlotType.Binder : DeckEditorCardSlot.SlotType.OtherUserBinder
            }.Dispatch();
        }

        // 덱에서 제거
        [Handler]
        void Handler(DeckEditorMessage.RemoveFromDeck msg)
        {
            // CardIndex is a binder position. A negative value means there is nothing to remove.
            if (msg.CardIndex < 0)
            {
                return;
            }
            
            var deckElem = binderCardList[msg.CardIndex];
            deckElem.IsInDeck = false;

            new DeckEditorMessage.UpdateBinderCard() {CardElement = deckElem}.Dispatch();

            var slotIndex = deckCardList.FindIndex(card => deckElem == card);
            // The slot becomes null rather than being removed, so the slot count and the positions
            // of the other cards stay the same.
            deckCardList[slotIndex] = null;

            DeckValidHelper.CheckDeckValid(ToCardInfoList(deckCardList), deckType);

            new DeckEditorMessage.UpdateDeckCard() {SlotIndex = slotIndex, CardElement = null}.Dispatch();

            SaveDeck();
        }

        [Handler]
        void Handler(DeckEditorDetailCardPopup.ClickedAddToDeck msg)
        {
            // With all 12 slots filled, a popup lets the player pick a card to replace. Otherwise
            // -1 makes AddToDeck use the first empty slot.
            int cardCount = deckCardList.FindAll(card => card != null).Count;
            if (cardCount == 12)
            {
                new OpenCardAddToDeckPopup()
                {
                    CardElement = msg.CardElement
                }.Dispatch();
                return;
            }

            AddToDeck(-1, msg.CardElement.Index);
        }

        // 덱에 넣기
        [Handler]
        void Handler(DeckEditorMessage.AddToDeck msg)
        {
            // A card already in the deck is moved by swapping slots, so it never takes two slots.
            var elem = binderCardList[msg.CardIndex];
            if (elem.IsInDeck)
            {
                SwapSlotIndex(msg.SlotIndex, msg.CardIndex);
            }
            else
            {
                AddToDeck(msg.SlotIndex, msg.CardIndex);
            }
        }

        // 강화 및 레벨업 결과 카드로 리스트 갱신
        [Handler]
        void Handler(DeckEditorMessage.UpdateCard msg)
        {
            // The popup gets the new element that UpdateCard put into the binder.
            UpdateCard(msg.CardName);

            CardElement cardElem = binderCardList.Find(cardElement => cardElement.CardData.name == msg.CardName);
            if (cardElem == null)
            {
                Debug.LogError("강화 후 결과로 받은 카드이름이 바인더에 존재하지않는 카드입니다.");
            }

            new DeckEditorDetailCardPopup.Update()
            {
                CardElement = cardElem
            }.Dispatch();
        }

        // 카드 정보 갱신 혹은 보유 카드 수량 변경 시
        [Handler]
        void Handler(CardModule.UpdateCardList msg)
        {
            // Card data or counts changed, so all three steps run again in the same order as
            // Initialize, and IsInDeck is recomputed from the stored deck.
            InitializeBinder();
            InitializeDeck(deckModule.GetDeckInfo(deckType));
            SetBinder();
        }

        [Handler]
        void Handler(CardSortPopup.Sort msg)
        {
            // Sorting reorders filteredCardList in place. The filter is not reapplied, because the
            // contents have not changed.
            deckEditorHelper.SaveSortData(msg.SortType);
            
            sortType = msg.SortType;
            SortBinder();
            SetBinder();
        }

        [Handler]
        void Handler(CardFilterPopup.ApplyFilter msg)
        {
            // FilterBinder rebuilds the filtered list from the whole binder and sorts it again.
            deckEditorHelper.SaveFilterData(msg.FilterData);
            
            filterData = msg.FilterData;
            FilterBinder();
            SetBinder();
        }
        
        [Handler]
        private void Handler(SelectDecomposePopup.DecomposeCard msg)
        {
            // The refresh, the detail popup update and the reward modal all wait for the grind
            // request's callback. Exactly one queued reward under GRIND_REWARD is popped and
            // shown.
            cardModule.GrindMaxLevelCard(msg.CardName, msg.Count, () =>
            {
                UpdateCard(msg.CardName.RawValue);

                CardElement cardElem = binderCardList.Find(cardElement =>
                    cardElement.CardData.name == msg.CardName.RawValue);
                
                if (cardElem == null)
                {
                    Debug.LogError("분해 후 결과로 받은 카드이름이 바인더에 존재하지않는 카드입니다.");
                }

                new DeckEditorDetailCardPopup.Update()
                {
                    CardElement = cardElem
                }.Dispatch();

                string mailKey = "GRIND_REWARD";

                MailModule mailModule = GameSystem.FindModule<MailModule>();
                List<MailRewardData> dataList = mailModule.PopRewards(mailKey, 1);

                new ModalModule.OpenMailRewardCall()
                {
                    RewardKey = mailKey,
                    RewardDataList = dataList,
                }.Dispatch();
            });
        }

        [Handler]
        void Handler(DeckEditorMessage.AddDeckByDeckCode msg)
        {
            // Deck code IDs are matched by uniqueId. An ID with no owned card becomes a null slot,
            // because Find returns null.
            deckCardList = msg.CardIDList.Select(id => binderCardList.Find(CardElement => CardElement.CardData.uniqueId == id)).ToList();

            // 추천 덱을 복사한 덱은 부족한 부분이 있어도 ZeroCostCharacterLack(하수인 3장 추천)으로 나오지 않는다.
            // 이에 부족한 부분을 자동으로 채워준다.
            if (DeckValidHelper.CheckDeckValid(ToCardInfoList(deckCardList), deckType) == DeckValidType.Valid)
            {
                // A valid deck is submitted as it is. Otherwise AutoCompleteDeck fills it, saves
                // it and reloads it.
                SaveDeck();
            }
            else
            {
                AutoCompleteDeck();
            }
        }

        // 바인더 생성
        private void InitializeBinder()
        {
            // The filtered view is rebuilt here as well, so it never refers to an older binder.
            binderCardList = deckEditorHelper.GetBinderList();
            FilterBinder();
        }

        // 덱 생성
        private void InitializeDeck(DeckInfo deckInfo, bool playVoice = false)
        {
            // Clears every IsInDeck flag first, so cards from a previously loaded deck are not
            // left marked. Then each stored card name is mapped to its binder element. Example:
            // Cards A, X, B where X is not owned gives slots A, null, B.
            List<CardElement> deckElemList = new List<CardElement>();

            foreach (var cardElem in binderCardList)
            {
                cardElem.IsInDeck = false;
            }

            foreach (var cardInfo in deckInfo.Cards)
            {
                int index = binderCardList.FindIndex(x => x.CardData.name == cardInfo.CardName);

                if (index == -1)
                {
                    deckElemList.Add(null);
                }
                else
                {
                    var cardElem = binderCardList[index];
                    cardElem.IsInDeck = true;

                    deckElemList.Add(cardElem);
                }
            }

            leaderName = deckInfo.LeaderCard;
            deckCardList = deckElemList;
            
            // Only a valid deck is cached. OnUnregistering restores this cache when the player
            // leaves with an invalid deck and no other valid deck exists.
            if (DeckValidHelper.CheckDeckValid(ToCardInfoList(deckCardList), deckType) == DeckValidType.Valid)
            {
                playerPrefsModule.SaveStringIfChanged("ValidDeckCardList", deckModule.MakeJsonDeckString(deckInfo));
                playerPrefsModule.SaveStringIfChanged("ValidDeckLeader", leaderName);
            }

            var changeLeaderMsg = new ChangeLeader();
            changeLeaderMsg.LeaderName = leaderName;
            changeLeaderMsg.LeaderHP = deckModule.LeaderHp(leaderName, 0, deckType);
            changeLeaderMsg.PlayVoice = playVoice;
            changeLeaderMsg.Dispatch();

            var changeDeckMsg = new ChangeDeck();
            changeDeckMsg.DeckName = deckInfo.GetDisplayName();
            changeDeckMsg.CardElemList = deckCardList;
            changeDeckMsg.Dispatch();
        }

        // 바인더 세팅
        private void SetBinder()
        {
            if (deckCardList != null)
            {
                autoDeckHelper.ChoiceCardList(binderCardList, deckCardList, deckType);
            }

            var changeBinder = new ChangeBinder();
            changeBinder.CardElementList = filteredCardList;
            changeBinder.TotalCardCount = binderCardList.Count;
            changeBinder.Dispatch();
        }

        // 정렬 갱신
        private void SortBinder()
        {
            // Returns when the filtered list has not been built yet. The last sort argument is
            // true when the helper's filter set includes Level.
            if (filteredCardList == null)
            {
                return;
            }

            CardListHelper.SortCardList(filteredCardList, sortType, (cardElement) => cardElement.CardData,
                deckEditorHelper.UsedFilterList.Exists(x => x == FilterType.Level));
        }
        
        // 강화나 레벨업 결과 카드로 데이터 갱신
        // 카드데이터, 인덱스
        // 상태는 기존값 유지
        private void UpdateCard(string cardName)
        {
            CardElement cardElem = binderCardList.Find(cardElement => cardElement.CardData.name == cardName);
            if (cardElem == null)
            {
                Debug.LogError("강화 후 결과로 받은 카드이름이 바인더에 존재하지않는 카드입니다.");
            }

            var isInDeck = cardElem.IsInDeck;
            var hasIndicator = cardElem.IsNewCard || indicatorModule.GetCardEnhanceIndicatorStatus(
                                   cardElem.CardData.name, cardElem.NextLevelUpGold);

            var updateElem = new CardElement(cardModule.GetCard(cardElem.CardData.name), cardElem.Index,
                cardElem.IsNewCard, hasIndicator);

            var indexOfDeckCardList = deckCardList.FindIndex(card => card != null && card.Index == cardElem.Index);
            if (indexOfDeckCardList != -1)
            {
                deckCardList[indexOfDeckCardList] = updateElem;
            }

            binderCardList[cardElem.Index] = updateElem;
            // Set after construction so the new element keeps the old element's deck membership.
            updateElem.IsInDeck = isInDeck;

            // These elements are shared with binderCardList, so the refreshed indicator flags
            // carry into the list FilterBinder rebuilds next.
            foreach (var filteredCard in filteredCardList)
            {
                bool WantUpgradeCard = indicatorModule.GetCardEnhanceIndicatorStatus(filteredCard.CardData.name,
                    filteredCard.NextLevelUpGold);
                filteredCard.HasIndicator = WantUpgradeCard;
            }

            FilterBinder();
            SetBinder();

            UpdateDeckCardSlot(updateElem);
        }

        /// <summary>
        /// Only cards in the deck have a slot to refresh. The slot is found by asking the deck
        /// container UI by card name, and nothing is sent when that query fails.
        /// </summary>
        private void UpdateDeckCardSlot(CardElement element)
        {
            if (!element.IsInDeck)
            {
                return;
            }

            var getDeckCardSlot = new ClientMV.UI.DeckEditor.DeckContainer.GetDeckListCardSlot();
            getDeckCardSlot.CardName = element.CardData.name;

            if (getDeckCardSlot.Query())
            {
                new DeckEditorMessage.UpdateDeckCard()
                {
                    CardElement = element,
                    SlotIndex = getDeckCardSlot.DeckCardSlot.SlotIndex,
                }.Dispatch();
            }
        }

        // 바인더에 필터를 작용
        private void FilterBinder()
        {
            // Works on a copy, so filtering never removes cards from binderCardList.
            // FilterCardList takes the list by ref, so it may replace the list it is given.
            filteredCardList = new List<CardElement>(binderCardList);

            if (filterData != null && filterData.UseFilter)
            {
                CardListHelper.FilterCardList(ref filteredCardList, filterData, cardElement => cardElement.CardData);
            }

            SortBinder();
        }

        /// <summary>
        /// The limit is exactly 10 decks. Reaching it shows a dialogue and stops the create or
        /// copy.
        /// </summary>
        private bool IsCreateDeck()
        {
            if (deckModule.GetDeckCount() == 10)
            {
                var maxDeckNumberReached = new OpenDialogueMessage();
                maxDeckNumberReached.Description =
                    LocalizationDataRepository.TranslateText("Text/DeckEditor/NEW/MaxDeckNumberReached");
                maxDeckNumberReached.ConfirmText =
                    LocalizationDataRepository.TranslateText("Text/Button/Confirm");
                maxDeckNumberReached.Dispatch();

                return false;
            }

            return true;
        }

        private void CreateNewDeck()
        {
            // A new deck always starts with 12 empty slots.
            List<string> cardList = new List<string>();

            for (int i = 0; i < 12; i++)
            {
                cardList.Add(null);
            }
            
            // The new deck keeps the current deck's leader. Its default name uses the player's
            // user name for the player character leader, or the leader's translated alias for any
            // other leader.
            LeaderName leaderName = LeaderName.FromRawValue(deckModule.CurrentDeckInfo.LeaderCard);

            CardData cardData = CardDataRepository.GetCardData(leaderName.RawValue);
            string cardName = LeaderDataRepository.IsPlayerCharacterName(leaderName.RawValue) ?
                serverData.UserName : LocalizationDataRepository.TranslateText(cardData.currentAliasKey);

            string defaultName = string.Format(LocalizationDataRepository.TranslateText("Text/DeckEditor/NEW/DefaultDeckName"), cardName);

            string deckName = defaultName;
            int deckIndex = 1;

            List<DeckInfo> deckInfoList = deckModule.GetDeckInfoList();
            // Adds a counter until the name is unused. Example: if "Deck" exists, the name becomes
            // "Deck (2)"; if that also exists, "Deck (3)".
            while (deckInfoList.Exists(deckInfo => deckInfo.DeckName.Equals(deckName)))
            {
                deckIndex++;
                deckName = $"{defaultName} ({deckIndex})";
            }

            deckModule.AddDeckList(cardList, deckName, leaderName, () =>
            {
                // The new deck is selected as the last entry in the list once the server has
                // confirmed it.
                deckModule.CurrentDeckIndex = deckModule.GetDeckCount() - 1;
                InitializeDeck(deckModule.CurrentDeckInfo);
            });
        }

        /// <summary>
        /// Copies the deck at index with the same naming rule as CreateNewDeck, based on the source
        /// deck's display name. If the current deck is empty, the player is asked first, and that
        /// empty deck is deleted before copying.
        /// </summary>
        private void CopyDeck(int index, Action onComplete)
        {
            Action copyDeck = () =>
            {
                DeckInfo deckInfo = deckModule.GetDeckInfoList()[index];

                string defaultName = deckInfo.GetDisplayName();
                string deckName = defaultName;
                int deckIndex = 1;

                List<DeckInfo> deckInfoList = deckModule.GetDeckInfoList();
                while (deckInfoList.Exists(_deckInfo => _deckInfo.DeckName.Equals(deckName)))
                {
                    deckIndex++;
                    deckName = $"{defaultName} ({deckIndex})";
                }


                var cardNameList = deckInfo.Cards.Select(cardInfo => cardInfo.CardName).ToList();

                deckModule.AddDeckList(cardNameList, deckName, LeaderName.FromRawValue(deckInfo.LeaderCard), () =>
                {
                    deckModule.CurrentDeckIndex = deckModule.GetDeckCount() - 1;
                    InitializeDeck(deckModule.CurrentDeckInfo);
                });
            };

            if (!deckCardList.Exists((cardElement) => cardElement != null))
            {
                var deckHaveNoCardActionWarning = new OpenDialogueMessage();
                deckHaveNoCardActionWarning.Description =
                    LocalizationDataRepository.TranslateText(
                        "Text/DeckEditor/NEW/DeckHaveNoCard/MoveToAnotherDeck");
                deckHaveNoCardActionWarning.ConfirmText =
                    LocalizationDataRepository.TranslateText(
                        "Text/Button/Confirm");
                deckHaveNoCardActionWarning.CancelText =
                    LocalizationDataRepository.TranslateText(
                        "Text/Button/Cancel");
                deckHaveNoCardActionWarning.OnConfirmAction = () =>
                {
                    int deletedIndex = deckModule.CurrentDeckIndex;
                    deckModule.DeleteDeckList(deletedIndex, () =>
                    {
                        // The source index shifts down when the deleted deck came before it.
                        // Example: copying deck 4 after deleting an empty deck 2 reads deck 3.
                        if (index > deletedIndex)
                        {
                            index -= 1;
                        }
                        copyDeck();
                        // onComplete runs as soon as copyDeck returns, not from AddDeckList's
                        // callback.
                        onComplete?.Invoke();
                    });
                };
                deckHaveNoCardActionWarning.Dispatch();
            }
            else
            {
                copyDeck();
                onComplete?.Invoke();
            }
        }

        /// <summary>
        /// A deck is deleted only if some other deck is valid for this deck type, so at least one
        /// valid deck remains. Otherwise a dialogue explains why, and onComplete never runs.
        /// </summary>
        private void DeleteDeck(int index, Action onComplete = null)
        {
            List<DeckInfo> deckInfoList = deckModule.GetDeckInfoList();

            bool isDeleteable = false;

            for (int i = 0; i < deckInfoList.Count; i++)
            {
                var deckInfo = deckInfoList[i];

                if (i != index && DeckValidHelper.IsValid(deckInfo.Cards, deckType))
                {
                    isDeleteable = true;
                    break;
                }
            }

            if (!isDeleteable)
            {
                var msg = new OpenDialogueMessage();
                msg.Description =
                    LocalizationDataRepository.TranslateText("Text/MyCards/ClearDeck/OnlyDeckFailed");
                msg.ConfirmText =
                    LocalizationDataRepository.TranslateText("Text/MyCards/ClearDeck/Confirm");

                msg.Dispatch();
                return;
            }

            deckModule.DeleteDeckList(index, onComplete, () =>
            {
                Debug.Log("delete has been failed");
            });
        }

        /// <summary>
        /// Sends the slot list as card names, with null for an empty slot, plus the leader. A
        /// Default deck is stored by CurrentDeckIndex; any other type is stored by its deck type.
        /// </summary>
        private void SaveDeck(Action onComplete = null)
        {
            switch (deckType)
            {
                case DeckType.Default:
                {
                    deckModule.SubmitDeckList(deckModule.CurrentDeckIndex, deckCardList.Select((cardElement) =>
                        cardElement == null ? null : cardElement.CardData.name).ToList(), LeaderName.FromRawValue(leaderName), onComplete, () =>
                    {
                        Debug.Log("Submit has been failed");
                    });
                    break;
                }

                default:
                {
                    deckModule.SubmitDeckList(deckType, deckCardList.Select((cardElement) =>
                        cardElement == null ? null : cardElement.CardData.name).ToList(), LeaderName.FromRawValue(leaderName), onComplete, () =>
                    {
                        Debug.Log("Submit has been failed");
                    });
                    break;
                }
            }
        }

        private void AutoCompleteDeck()
        {
            // Hands the helper the binder, the current slots and the deck type before MakeDeck
            // runs.
            autoDeckHelper.ChoiceCardList(binderCardList, deckCardList, deckType);
            autoDeckHelper.MakeDeck();
            DeckValidHelper.CheckDeckValid(ToCardInfoList(deckCardList), deckType);

            // After the save succeeds, the deck is reloaded from DeckModule, so the local slots
            // and IsInDeck flags match what was submitted.
            SaveDeck(() => { InitializeDeck(deckModule.GetDeckInfo(deckType)); });
        }

        /// <summary>
        /// The switch is requested through ChangeCurrentDeck rather than done here. If the current
        /// deck is empty, it is deleted first on confirm, and the target index is shifted when it
        /// came after the deleted deck.
        /// </summary>
        private void SelectDeck(int index)
        {
            if (deckType != DeckType.Default)
            {
                return;
            }
            
            if (!deckCardList.Exists((cardElement) => cardElement != null))
            {
                var deckHaveNoCardActionWarning = new OpenDialogueMessage();
                deckHaveNoCardActionWarning.Description =
                    LocalizationDataRepository.TranslateText(
                        "Text/DeckEditor/NEW/DeckHaveNoCard/MoveToAnotherDeck");
                deckHaveNoCardActionWarning.ConfirmText =
                    LocalizationDataRepository.TranslateText(
                        "Text/Button/Confirm");
                deckHaveNoCardActionWarning.CancelText =
                    LocalizationDataRepository.TranslateText(
                        "Text/Button/Cancel");
                deckHaveNoCardActionWarning.OnConfirmAction = () =>
                {
                    int deletedIndex = deckModule.CurrentDeckIndex;
                    deckModule.DeleteDeckList(deletedIndex, () =>
                    {
                        if (index > deletedIndex)
                        {
                            index -= 1;
                        }
                        var changeCurrentDeck = new DeckModule.ChangeCurrentDeck();
                        changeCurrentDeck.Index = index;
                        changeCurrentDeck.Dispatch();
                    });
                };
                deckHaveNoCardActionWarning.Dispatch();
            }
            else
            {
                var changeCurrentDeck = new DeckModule.ChangeCurrentDeck();
                changeCurrentDeck.Index = index;
                changeCurrentDeck.Dispatch();
            }
        }

        // 카드를 덱에 넣기
        private void AddToDeck(int _slotIndex, int _cardIndex)
        {
            // A slot index of -1 picks the first empty slot. When there is none, nothing changes.
            var cardElement = binderCardList[_cardIndex];
            int slotIndex = -1;

            // 선택하지 않은 경우 덱에 빈 슬롯을 강제로 채운다.
            if (_slotIndex != -1)
            {
                slotIndex = _slotIndex;
            }
            else
            {
                slotIndex = deckCardList.FindIndex((card) => card == null);
            }

            if (slotIndex == -1)
            {
                return;
            }

            // The rule is checked on a copy, so a refused add leaves deckCardList untouched.
            var newDeck = new List<CardElement>(deckCardList);
            newDeck[slotIndex] = cardElement;

            // An add to a Default deck is refused when it would leave too few empty slots for the
            // zero-cost characters still needed. Example: 11 cards including one zero-cost
            // character need 2 more with 1 slot free, so it is refused. With 10 cards, 2 slots are
            // free, so it is allowed.
            int zeroCostCount = newDeck.FindAll((card) => card != null && card.CardData.cost == 0 && (card.CardData.cardType.IsCharacterCard())).Count;
            int needZeroCostCount = 3 - zeroCostCount;
            int insertableCount = 12 - newDeck.FindAll((card) => card != null).Count;
            if (deckType == DeckType.Default && DeckValidHelper.CheckDeckValid(ToCardInfoList(newDeck), deckType)
                == DeckValidType.ZeroCostCharacterLack
                && insertableCount < needZeroCostCount)
            {
                var msg = new OpenDialogueMessage();
                msg.Description =
                    LocalizationDataRepository.TranslateText("Text/DeckEditor/NEW/UnableToCompleteDeck");
                msg.ConfirmText =
                    LocalizationDataRepository.TranslateText("Text/Button/Confirm");
                msg.Dispatch();

                return;
            }

            // A card that is replaced in a filled slot goes back to the binder as not in the deck.
            if (deckCardList[slotIndex] != null)
            {
                deckCardList[slotIndex].IsInDeck = false;
                new DeckEditorMessage.UpdateBinderCard() {CardElement = deckCardList[slotIndex]}.Dispatch();
            }

            cardElement.IsInDeck = true;
            deckCardList[slotIndex] = cardElement;

            new DeckEditorMessage.UpdateBinderCard() {CardElement = cardElement}.Dispatch();
            new DeckEditorMessage.UpdateDeckCard() {SlotIndex = slotIndex, CardElement = cardElement}.Dispatch();

            DeckValidHelper.CheckDeckValid(ToCardInfoList(deckCardList), deckType);

            // Saving comes after all UI updates have been sent.
            SaveDeck();
        }

        /// <summary>
        /// Moves a card that is already in the deck to targetSlotIndex and puts the target slot's
        /// card where it was. Example: T in slot 2 and S in slot 5 become S in 2 and T in 5. If
        /// slot 2 was empty, slot 5 becomes empty. IsInDeck stays unchanged because no card leaves
        /// the deck.
        /// </summary>
        private void SwapSlotIndex(int targetSlotIndex, int selectedCardIndex)
        {
            var targetCardElement = deckCardList[targetSlotIndex];
            var selectedCardElement = binderCardList[selectedCardIndex];

            var targetCardSlotIndex = targetSlotIndex;
            var selectedCardSlotIndex = deckCardList.FindIndex(card =>
                card != null && card.Index == selectedCardElement.Index);

            deckCardList[targetCardSlotIndex] = selectedCardElement;
            deckCardList[selectedCardSlotIndex] = targetCardElement;

            new DeckEditorMessage.UpdateDeckCard()
            {
                SlotIndex = targetCardSlotIndex,
                CardElement = deckCardList[targetCardSlotIndex]
            }.Dispatch();

            new DeckEditorMessage.UpdateDeckCard()
            {
                SlotIndex = selectedCardSlotIndex,
                CardElement = deckCardList[selectedCardSlotIndex]
            }.Dispatch();

            DeckValidHelper.CheckDeckValid(ToCardInfoList(deckCardList), deckType);

            SaveDeck();
        }

        private List<CardInfo> ToCardInfoList(List<CardElement> cardElementList)
        {
            // An empty slot becomes a CardInfo with an empty name and level 0, so positions in the
            // result match the deck slots.
            return cardElementList.Select(cardElement =>
                    cardElement != null
                        ? new CardInfo(cardElement.CardData.name, cardElement.Level)
                        : new CardInfo(string.Empty, 0)).ToList();
        }

        /// <summary>
        /// Adds one UI history entry per deck type. The Default editor hides the back button, while
        /// contents deck types get an OnBack that switches to their own state. Blitz picks its name
        /// by whether a competition arena is active.
        /// </summary>
        private void PushHistory()
        {
            switch (deckType)
            {
                case DeckType.Default:
                    new UIHistoryModule.PushHistory
                    {
                        Name = "DeckEditor",
                        NameKey = "Text/UIHistory/UIHistoryData/Name/DeckEditor",
                        IsHideBackButton = true,
                    }.Dispatch();
                    break;

                case DeckType.Laboratory_Arena:
                    new UIHistoryModule.PushHistory
                    {
                        Name = "ContentsDeckEditor",
                        NameKey = "Text/UIHistory/UIHistoryData/Name/LabArena",
                        IsHideBackButton = false,
                        OnBack = () => { new MVStateModule.SwitchToLaboratory().Dispatch(); },
                    }.Dispatch();
                    break;

                case DeckType.Blitz:
                    BlitzArenaModule blitzModule = GameSystem.FindModule<BlitzArenaModule>();
                    new UIHistoryModule.PushHistory
                    {
                        Name = blitzModule.IsCompetitionArena() ? "RankingBlitz" : "Blitz",
                        NameKey = blitzModule.IsCompetitionArena() ? "Text/UIHistory/UIHistoryData/Name/RankingBlitz" : "Text/UIHistory/UIHistoryData/Name/SlotPVP",
                        IsHideBackButton = false,
                        OnBack = () => { new MVStateModule.SwitchToState(MVStateModule.State.Blitz).Dispatch(); },
                    }.Dispatch();
                    break;

                case DeckType.Elimination:
                    new UIHistoryModule.PushHistory
                    {
                        Name = "ContentsDeckEditor",
                        NameKey = "Text/UIHistory/UIHistoryData/Name/Elimination",
                        IsHideBackButton = false,
                        OnBack = () => { new MVStateModule.SwitchToState(MVStateModule.State.MainMenu).Dispatch(); },
                    }.Dispatch();
                    break;
            }
        }
    }
}
