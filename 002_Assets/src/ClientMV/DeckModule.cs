/*
 * Keeps the player's deck list in step with the user data in serverData and with a current-deck
 * index stored through playerPrefsModule. Nothing is cached: every read deserializes the deck ID
 * list from the deck-structure row and builds DeckInfo objects from deck rows, with card levels
 * taken from the player's own cards. Changes go out as RPC calls (add, modify, rename, delete,
 * plus fixed-name lab arena, blitz and elimination decks), whose success and failure callbacks are
 * handed back to the caller. On login, decks with no cards are deleted and the current deck is
 * moved to a valid one or refilled from a locally saved card list. The module also answers
 * leader-HP queries and copies an opponent's deck, keeping only the cards the player owns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ClientMV.Data;
using ClientMV.UI.Modal;
using ClientMV.Protocol;
using Melvezo;
using static ClientMV.Data.DB;
using ClientMV.UI;
using Newtonsoft.Json;
using EvtaRel;
using ClientMV.DeckEditor;
using ClientMV.DuelScene;
using DeckType = ClientMV.DeckEditor.DeckType;

namespace ClientMV
{
    internal class DeckModule : Module
    {
        /// <summary>
        /// Upper limit on normal decks; CopyOpponentDeck refuses with a dialogue once GetDeckCount
        /// reaches it.
        /// </summary>
        public const int MAX_DECK_COUNT = 10;
        public const int MIN_DECK_NAME_LENGTH = 1;
        public const int MAX_DECK_NAME_LENGTH = 20;

        /// <summary>
        /// Player-prefs keys: a JSON list of card names and a leader name that InitCurrentDeck
        /// reads back, and the stored current-deck index.
        /// </summary>
        public const string VALID_DECK_CARDLIST_KEY = "ValidDeckCardList";
        public const string VALID_DECK_LEADER_KEY = "ValidDeckLeader";
        public const string DECK_INDEX_KEY = "DeckIndex";
    
        /// <summary>
        /// Fixed names sent with every write of the mode-specific decks, and used for the empty
        /// deck built when the server has none.
        /// </summary>
        public const string LAB_ARENA_DECK_NAME = "LabArena";
        public const string BLITZ_DECK_NAME = "BlitzDeck";
        public const string ELIMINATION_DECK_NAME = "EliminationDeck";
        
        #region Message

        // 현재 Deck이 V로 코드로 바뀔 때 메시지를 날린다
        public class ChangeCurrentDeck : MessageBase
        {
            public int Index;
        }
        
        /// <summary>
        /// Dispatched by the ChangeCurrentDeck handler after the index is set. Index is the value
        /// read back from CurrentDeckIndex, so it can differ from the requested one.
        /// </summary>
        public class UpdateCurrentDeck : MessageBase
        {
            public int Index;
            public DeckInfo DeckInfo;
        }
        
        #endregion



        #region Query

        /// <summary>
        /// Request/response query: the caller fills the leader name, level and deck type, and the
        /// handler writes the result into HP.
        /// </summary>
        public class GetLeaderHp : QueryBase
        {
            public string LeaderName;
            public int UserLevel;
            public DeckType DeckType;

            public int HP;

            public GetLeaderHp(string leaderName, int userLevel = 0, DeckType deckType = DeckType.Default)
            {
                LeaderName = leaderName;
                UserLevel = userLevel;
                DeckType = deckType;
            }
        }

        #endregion

        [Injection]
        CardModule cardModule;

        [Injection]
        SELRINOR.Network.ServerDataModule serverData;

        [Injection]
        PlayerPrefsModule playerPrefsModule;

        public static DeckModule GetInstance() => GameSystem.FindModule<DeckModule>();
        /// <summary>
        /// Index into the server's deck ID list, kept in player prefs.
        /// </summary>
        public int CurrentDeckIndex
        {
            get
            {
                var deckIndex = playerPrefsModule.GetInt(DECK_INDEX_KEY, 0);
                // An out-of-range stored value reads as 0. With 3 decks a stored 5 or -1 gives 0;
                // with no decks every value gives 0.
                return deckIndex >= 0 && deckIndex < GetDeckCount() ? deckIndex : 0;
            }
            set
            {
                // Indexes at or past the deck count are dropped and the old value stays. A
                // negative value does pass this check and is stored, but the getter reads it back
                // as 0.
                if (value < GetDeckCount())
                    playerPrefsModule.SetIntWithoutSave(DECK_INDEX_KEY, value);
            }
        }

        public DeckInfo CurrentDeckInfo
        {
            get
            {
                // With no decks the index reads as 0 and 0 >= 0, so the setter is called and
                // ignores the write. GetDeckInfo(int) then returns null, so this property is null
                // when the user has no decks.
                if (CurrentDeckIndex < 0 || CurrentDeckIndex >= GetDeckCount())
                    CurrentDeckIndex = 0;

                // The int argument picks the private GetDeckInfo(int index) overload, not the long
                // deck-ID one or the DeckType one.
                return GetDeckInfo(CurrentDeckIndex);
            }
        }

        public DeckInfo ScriptedDeckInfo { get; set; }

        [Handler]
        void Handler(LoginModule.LoginSuccessMessage msg)
        {
            // Walks from the last index down. Each deck whose card names are all null or empty is
            // sent for deletion under its index at that moment. The list is re-read on every pass.
            for (var i = GetDeckCount() - 1; i >= 0; i--)
            {
                var deckInfo = GetDeckInfoList()[i];
                var cards = deckInfo.Cards.FindAll(cardInfo => !cardInfo.CardName.IsNullOrEmpty());
                if (cards.Count == 0)
                {
                    // DeleteDeckList refuses when only one deck remains, so the last deck is never
                    // removed here. InitCurrentDeck runs again after each successful delete.
                    DeleteDeckList(i, () => InitCurrentDeck(),
                        null);
                }
            }

            InitCurrentDeck();
        }

        [Handler]
        void Handler(ChangeCurrentDeck msg)
        {
            // The setter can ignore the value, so the message below carries whatever
            // CurrentDeckIndex reads afterwards.
            CurrentDeckIndex = msg.Index;
            UpdateCurrentDeck messag = new UpdateCurrentDeck()
            {
                Index = CurrentDeckIndex,
                DeckInfo = CurrentDeckInfo
            };
            messag.Dispatch();
        }

        [Handler]
        bool Handler(GetLeaderHp msg)
        {
            msg.HP = LeaderHp(msg.LeaderName, msg.UserLevel, msg.DeckType);
            return true;
        }

        public void AddDeckList(List<string> deckList, string deckName, LeaderName leaderCard, Action callbackOnSuccess = null, Action callbackOnFail = null)
        {
            // Empty or null entries become null CardName slots instead of being dropped, so card
            // positions in the deck are kept.
            var newDeckCardList = deckList.Select(x => !x.IsNullOrEmpty() ? EnumImpl<CardName>.FromRawValue(x) : null).ToList();
            var rpcModule = GameSystem.FindModule<SELRINOR.Network.RPCModule>();
            rpcModule.Deck.AddDeckAsync(deckName, leaderCard, newDeckCardList, (ret) =>
            {
                callbackOnSuccess?.Invoke();
            }, (result) =>
            {
                // Failures are only logged and reported through callbackOnFail; no local deck
                // state is touched on either path.
                Trace.Error("AddDeckAsync is Failed:" + result.msg);
                callbackOnFail?.Invoke();
            });
        }

        public void SubmitDeckList(int index, List<string> deckList, LeaderName leaderCard, Action callbackOnSuccess = null, Action callbackOnFail = null)
        {
            var newDeckCardList = deckList.Select(x => !x.IsNullOrEmpty() ? EnumImpl<CardName>.FromRawValue(x) : null).ToList();
            var rpcModule = GameSystem.FindModule<SELRINOR.Network.RPCModule>();
            rpcModule.Deck.ModifyDeckAsync(index, leaderCard, newDeckCardList, (ret) =>
            {
                callbackOnSuccess?.Invoke();
            }, (result) =>
            {
                Trace.Error("ModifyDeckAsync is Failed:" + result.msg);
                callbackOnFail?.Invoke();
            });
        }
        
        /// <summary>
        /// Routes by deck type. The three special modes write their fixed-name server deck; Default
        /// and any other value modify the deck at CurrentDeckIndex.
        /// </summary>
        public void SubmitDeckList(DeckType deckType, List<string> deckList, LeaderName leaderCard, Action callbackOnSuccess = null, Action callbackOnFail = null)
        {
            switch (deckType)
            {
                case DeckType.Laboratory_Arena:
                    SubmitLabArenaDeck(deckList, leaderCard, callbackOnSuccess, callbackOnFail);
                    break;
                case DeckType.Blitz:
                    SubmitBlitzDeck(deckList, leaderCard, callbackOnSuccess, callbackOnFail);
                    break;
                case DeckType.Elimination:
                    SubmitEliminationDeck(deckList, leaderCard, callbackOnSuccess, callbackOnFail);
                    break;
                default:
                    SubmitDeckList(CurrentDeckIndex, deckList, leaderCard, callbackOnSuccess, callbackOnFail);
                    break;
            }
        }

        /// <summary>
        /// No local check on the name or index is done here; the RPC result alone decides success.
        /// </summary>
        public void RenameDeck(int index, string deckName, Action callbackOnSuccess = null, Action callbackOnFail = null)
        {
           
            var rpcModule = GameSystem.FindModule<SELRINOR.Network.RPCModule>();
            rpcModule.Deck.RenameAsync(index, deckName, (ret) =>
            {
                callbackOnSuccess?.Invoke();
            }, (result) =>
            {
                Trace.Error("RenameAsync is Failed:" + result.msg);
                callbackOnFail?.Invoke();
            });
        }

        public void DeleteDeckList(int index, Action callbackOnSuccess = null, Action callbackOnFail = null)
        {
            // Refuses locally, calling callbackOnFail at once and without a log, when only one
            // deck exists or the index is past the end. With 0 decks, any index of 0 or more is
            // refused.
            if (GetDeckCount() == 1 || GetDeckCount() <= index)
            {
                callbackOnFail?.Invoke();
                return;
            }
            
            var rpcModule = GameSystem.FindModule<SELRINOR.Network.RPCModule>();
            rpcModule.Deck.DeleteDeckAsync(index, (ret) =>
            {
                callbackOnSuccess?.Invoke();
            }, (result) =>
            {
                Trace.Error("DeleteDeckAsync is Failed:" + result.msg);
                callbackOnFail?.Invoke();
            });
        }

        /// <summary>
        /// Only DeckType.Default is handled; other types fall through and do nothing.
        /// </summary>
        public void InitCurrentDeck(DeckType deckType = DeckType.Default)
        {
            switch (deckType)
            {
                case DeckType.Default:
                {
                    if (!DeckValidHelper.IsValid(CurrentDeckInfo.Cards, deckType))
                    {
                        // FindIndex returns -1 when no deck is valid. The setter stores -1, and
                        // the getter then reads it as 0.
                        CurrentDeckIndex = GetDeckInfoList().FindIndex(deckInfo => DeckValidHelper.IsValid(deckInfo.Cards, deckType));
                    }

                    // Re-checked because the switch above may not find a valid deck. In that case
                    // the saved card list, if present, is written over the current deck.
                    if (!DeckValidHelper.IsValid(CurrentDeckInfo.Cards, deckType))
                    {
                        //NOTICE: 클라이언트 최근 덱세팅을 저장해뒀다 서버의 덱정보가 없는 경우 서버에 저장한다.
                        var cardListString = playerPrefsModule.GetString(VALID_DECK_CARDLIST_KEY);
                        if (!cardListString.IsNullOrEmpty())
                            SubmitDeckList(CurrentDeckIndex, 
                                JsonConvert.DeserializeObject<List<string>>(cardListString), 
                                EnumImpl<LeaderName>.FromRawValue(playerPrefsModule.GetString(VALID_DECK_LEADER_KEY)));
                    }

                    break;
                }
            }
        }

        /// <summary>
        /// Each call re-reads and deserializes the deck ID list, so counts and indices follow the
        /// latest server data.
        /// </summary>
        public int GetDeckCount()
        {
            var deckIDs = GetDeckIDs();
            return deckIDs.Count;
        }
        /// <summary>
        /// Entries follow the order of the deck ID list. An ID with no deck row adds a null entry.
        /// </summary>
        public List<DeckInfo> GetDeckInfoList()
        {
            var list = new List<DeckInfo>();
            foreach (var deckId in GetDeckIDs())
            {
                list.Add(GetDeckInfo(deckId));
            }

            return list;
        }

        public DeckInfo GetDeckInfo(DeckType deckType)
        {
            switch (deckType)
            {
                case DeckType.Default: return CurrentDeckInfo;
                case DeckType.Laboratory_Arena: return GetLabArenaDeck();
                case DeckType.Blitz: return GetBlitzDeckInfo();
                case DeckType.Elimination: return GetEliminationDeckInfo();
                default: return CurrentDeckInfo;
            }
        }

        public string MakeJsonDeckString(DeckInfo deckInfo)
        {
            if (deckInfo == null)
                return null;
            
            // Empty slots stay in the list as null or empty names, so the JSON keeps all slot
            // positions.
            var ret = deckInfo.Cards.Select(cardInfo => cardInfo.CardName).ToList();
            var jsonString = SerializeAllFields.ConvertToJson(ret, true);
            return jsonString;
        }

        /// <summary>
        /// A level of 0 means "use the current user level". The starting 1000 is always replaced,
        /// because every branch passes baseHp as an out argument to TryGetValue.
        /// </summary>
        public int LeaderHp(string leaderName, int level = 0, DeckType deckType = DeckType.Default)
        {
            var baseHp = 1000;
            
            switch (deckType)
            {
                case DeckType.Laboratory_Arena:
                    // Lab arena uses the test-arena default plus the leader's DefaultHp, with no
                    // level bonus; the level argument is ignored.
                    DB.CommonConstants.TryGetValue("CardTestArenaLeaderHPDefault", out baseHp);
                    // data
                    var leaderData = DB.LeaderDataRepository.Find(leaderName);
                    baseHp += leaderData.DefaultHp;
                    break;
                
                case DeckType.Blitz:
                    // Blitz takes the common default and lets DuelParameterFactory scale it by
                    // level. The leader's own DefaultHp is not added.
                    DB.CommonConstants.TryGetValue("LeaderHpDefault", out baseHp);
                    var blitzUserLevelDataModule = GameSystem.FindModule<UserLevelDataModule>();
                    var blitzLevel = level != 0 ? level : blitzUserLevelDataModule.Level;
                    baseHp = DuelParameterFactory.GetBlitzPlayerHp(baseHp, blitzLevel);
                    break;
                
                default:
                    // Default: common constant + level bonus + leader DefaultHp. For example, a
                    // constant of 500, a level bonus of 40 and a leader DefaultHp of 200 give 740.
                    DB.CommonConstants.TryGetValue("LeaderHpDefault", out baseHp);

                    // user level
                    var levelTable = LevelBonusTableData.LevelBonusTable;
                    var userLevelDataModule = GameSystem.FindModule<UserLevelDataModule>();
                    var userLevel = level != 0 ? level : userLevelDataModule.Level;
                
                    var healthBonus = levelTable[userLevel].BonusHp;
                    baseHp += healthBonus;
                
                    // data
                    var defaultLeaderData = DB.LeaderDataRepository.Find(leaderName);
                    baseHp += defaultLeaderData.DefaultHp;
                    break;
            }
            return baseHp;
        }
        
        public void CopyOpponentDeck(string deckName, DeckInfo deckInfo)
        {
            // At MAX_DECK_COUNT decks nothing is copied. The dialogue's cancel button switches to
            // the deck editor state.
            if (MAX_DECK_COUNT <= GetDeckCount())
            {
                var message = new ModalModule.OpenDialogueMessage();
                message.Description = LocalizationDataRepository.TranslateText("Text/DeckCopy/Popup/MaximumDeck");
                message.ConfirmText = LocalizationDataRepository.TranslateText("Text/DeckCopy/Popup/Button/Confirm");
                message.CancelText = LocalizationDataRepository.TranslateText("Text/DeckCopy/Popup/Button/MoveToMyCard");
                message.OnCancelAction = () => new MVStateModule.SwitchToState(MVStateModule.State.DeckEditor).Dispatch();
                message.Dispatch();
                return;
            }
            
            var cardRowList = cardModule.GetAllCards().ToList();
            // Each card the player doesn't own (no matching row in cardModule) becomes a null
            // slot, so positions are kept and only owned cards are copied.
            var updateCardNames = deckInfo.Cards.Select(cardInfo => cardInfo.CardName).Select(x =>
            {
                if (cardRowList.Exists(row => row.cardName.RawValue == x))
                    return x;
                return null;
            }).ToList();
    
            var count = updateCardNames.Where(x => !x.IsNullOrEmpty()).Count();
            // At least 9 owned cards are needed. For example, 8 matches out of 12 shows the
            // LessThan9 dialogue and no deck is created.
            if (count < 9)
            {
                var message = new ModalModule.OpenDialogueMessage();
                message.Description = LocalizationDataRepository.TranslateText("Text/DeckCopy/Popup/LessThan9");
                message.ConfirmText = LocalizationDataRepository.TranslateText("Text/DeckCopy/Popup/Button/Confirm");
                message.Dispatch();
                return;
            }
            
            // Uses the player's own leader row that matches the opponent's leader. If the leader
            // name is a PlayerAvatar value instead, it falls back to the player's first leader
            // row.
            var leaderRow = serverData.User.Leader.ReadAll().Find(row => row.leaderName.RawValue == deckInfo.LeaderCard);
            if (leaderRow == null && Enum.GetNames(typeof(PlayerAvatar)).Contains(deckInfo.LeaderCard))
            {
                leaderRow = serverData.User.Leader.ReadAll().First();
            }

		    // When no leader row was found, the current deck's leader is used. No fail callback is
		    // passed, so a failed add is only logged by AddDeckList.
		    AddDeckList(
                updateCardNames, 
                deckName, 
                leaderRow == null ? EnumImpl<LeaderName>.FromRawValue(CurrentDeckInfo.LeaderCard) : leaderRow.leaderName, 
                () =>
                {
                    // A full 12-card match shows the All text; 9 to 11 matches show the partial
                    // text.
                    var cardCountMessage = count != 12 ?
                        LocalizationDataRepository.TranslateText("Text/DeckCopy/Popup/9to11") :
                        LocalizationDataRepository.TranslateText("Text/DeckCopy/Popup/All");
                    
                    var message = new ModalModule.OpenDialogueMessage();
                    message.Description = cardCountMessage;
                    message.ConfirmText = LocalizationDataRepository.TranslateText("Text/DeckCopy/Popup/Button/Confirm");
                    message.CancelText = LocalizationDataRepository.TranslateText("Text/DeckCopy/Popup/Button/MoveToMyCard");
                    message.OnCancelAction = () => new MVStateModule.SwitchToState(MVStateModule.State.DeckEditor).Dispatch();
                    message.Dispatch();
                });
        }
        
        #region WrapperApiForDeckList
        /// <summary>
        /// Returns an empty list when there is no user or no deck-structure row, which makes the
        /// count 0 and every index lookup null.
        /// </summary>
        private List<long> GetDeckIDs()
        {
            // 계정을 만들기 전(튜토리얼 첫 스테이지)의 유저에게는 덱 구조가 없습니다
            if (serverData.User != null && serverData.User.DeckStructure.TryRead() != null)
            {
                var deckStructureRow = serverData.User.DeckStructure.TryRead();
                var deckIDs = JsonConvert.DeserializeObject<List<long>>(deckStructureRow.deckIds);
                return deckIDs;
            }
            else
            {
                return new List<long>();
            }
        }
        /// <summary>
        /// Rebuilds a deck from its row. The cards column is a JSON string list, and leaderCard is
        /// turned into a string through interpolation.
        /// </summary>
        private DeckInfo GetDeckInfo(long deckId)
        {
            var deckRow = serverData.User.Deck.ReadByRowId(deckId);
            if (deckRow != null)
            {
                // deck card info
                var deckCardInfoList = new List<CardInfo>();
                var cardArray = JsonConvert.DeserializeObject<List<string>>(deckRow.cards);
                foreach (var card in cardArray)
                {
                    var cardRow = !card.IsNullOrEmpty() ? cardModule.GetCard(card) : null;
                    // A named card the player has no row for, and every empty slot, get level 1.
                    var level = cardRow != null ? cardRow.level : 1;
                    deckCardInfoList.Add(new CardInfo(card, level));
                }

                var deckInfo = new DeckInfo(deckRow.deckName, $"{deckRow.leaderCard}", deckCardInfoList);
                return deckInfo;
            }

            return null;
        }

        /// <summary>
        /// Public wrapper around the private index lookup.
        /// </summary>
        public DeckInfo GetDeckInfoByIndex(int index)
        {
            return GetDeckInfo(index);
        }

        private DeckInfo GetDeckInfo(int index)
        {
            var list = GetDeckIDs();
            // Reads the ID list a second time for the lookup. An index at or past the end returns
            // null.
            if (list.Count > index)
            {
                return GetDeckInfo(GetDeckIDs()[index]);
            }
            return null;
        }

        /// <summary>
        /// Reads the per-mode deck keyed by type. When no row exists, it returns a 12-slot empty
        /// deck under the given name instead of null.
        /// </summary>
        private DeckInfo GetDeckInfoByDeckType(EvtaRel.DeckType deckType, string deckName)
        {
            var deckRow = serverData.User.SpecificDeck.ReadByKey(deckType);
            if (deckRow != null)
            {
                return CreateDeckInfoBySpecificDeckRow(deckType, deckRow);
            }
            return CreateEmptyDeckInfo(deckName);
        }
        private DeckInfo CreateDeckInfoBySpecificDeckRow(EvtaRel.DeckType deckType, SpecificDeckRow row)
        {

            var deckCardInfoList = new List<CardInfo>();
            foreach (var card in row.cards)
            {
                if (card != null)
                {
                    var level = 1;
                    // Only Blitz decks take card levels from the player's cards; other modes keep
                    // level 1.
                    if (deckType == EvtaRel.DeckType.Blitz)
                    {
                        var cardRow = cardModule.GetCard(card);
                        if (cardRow != null)
                        {
                            level = cardRow.level;
                        }
                    }
                    deckCardInfoList.Add(new CardInfo(card.RawValue, level));
                }
                else
                    deckCardInfoList.Add(new CardInfo(null, 0));
            }

            var deckInfo = new DeckInfo(row.deckName, row.leaderCard.RawValue, deckCardInfoList);
            return deckInfo;
        }

        /// <summary>
        /// Builds 12 empty slots, the same size CopyOpponentDeck treats as a full copy. The leader
        /// is taken from CurrentDeckInfo, so this reads the normal current deck too.
        /// </summary>
        private DeckInfo CreateEmptyDeckInfo(string deckName)
        {
            var deckCardInfoList = new List<CardInfo>();
            for (int index = 0; index < 12; index++)
            {
                deckCardInfoList.Add(new CardInfo(null, 1));
            }
            return new DeckInfo(deckName, CurrentDeckInfo.LeaderCard, deckCardInfoList);
        }
        #endregion

        #region LabArenaApi

        private DeckInfo GetLabArenaDeck()
        {
            return GetDeckInfoByDeckType(EvtaRel.DeckType.Lab, LAB_ARENA_DECK_NAME);
        }

        /// <summary>
        /// Uses the same null-slot conversion as AddDeckList, then writes to the lab arena deck
        /// under LAB_ARENA_DECK_NAME.
        /// </summary>
        private void SubmitLabArenaDeck(IEnumerable<string> deckList, LeaderName leaderCard, Action callbackOnSuccess = null, Action callbackOnFail = null)
        {
            var newDeckCardList = deckList.Select(x => !x.IsNullOrEmpty() ? EnumImpl<CardName>.FromRawValue(x) : null).ToList();
            var rpcModule = GameSystem.FindModule<SELRINOR.Network.RPCModule>();
            rpcModule.LabArena.WriteDeckAsync(LAB_ARENA_DECK_NAME, leaderCard, newDeckCardList, (ret) =>
            {
                callbackOnSuccess?.Invoke();
            }, (result) =>
            {
                Trace.Error("ModifyDeckAsync is Failed:" + result.msg);
                callbackOnFail?.Invoke();
            });
        }

        public bool IsLabArenaDeckValid()
        {
            var deck = GetLabArenaDeck();
            // The deck is checked with the Laboratory_Arena rules. An empty placeholder deck is
            // tested like any other.
            return deck != null && DeckValidHelper.IsValid(deck.Cards, DeckType.Laboratory_Arena);
        }

        #endregion

        #region BlitzApi
        public DeckInfo GetBlitzDeckInfo()
        {
            return GetDeckInfoByDeckType(EvtaRel.DeckType.Blitz, BLITZ_DECK_NAME);
        }

        /// <summary>
        /// Uses the same conversion and callback pattern, writing to the blitz arena deck under
        /// BLITZ_DECK_NAME.
        /// </summary>
        private void SubmitBlitzDeck(IEnumerable<string> deckList, LeaderName leaderCard, Action callbackOnSuccess = null, Action callbackOnFail = null)
        {
            var newDeckCardList = deckList.Select(x => !x.IsNullOrEmpty() ? EnumImpl<CardName>.FromRawValue(x) : null).ToList();
            var rpcModule = GameSystem.FindModule<SELRINOR.Network.RPCModule>();
            rpcModule.BlitzArena.WriteDeckAsync(BLITZ_DECK_NAME, leaderCard, newDeckCardList, (ret) =>
            {
                callbackOnSuccess?.Invoke();
            }, (result) =>
            {
                Trace.Error("ModifyDeckAsync is Failed:" + result.msg);
                callbackOnFail?.Invoke();
            });
        }
        #endregion

        #region EliminationApi
        public DeckInfo GetEliminationDeckInfo()
        {
            return GetDeckInfoByDeckType(EvtaRel.DeckType.Elimination, ELIMINATION_DECK_NAME);
        }

        /// <summary>
        /// Uses the same conversion and callback pattern, writing to the elimination deck under
        /// ELIMINATION_DECK_NAME.
        /// </summary>
        private void SubmitEliminationDeck(IEnumerable<string> deckList, LeaderName leaderCard, Action callbackOnSuccess = null, Action callbackOnFail = null)
        {
            var newDeckCardList = deckList.Select(x => !x.IsNullOrEmpty() ? EnumImpl<CardName>.FromRawValue(x) : null).ToList();
            var rpcModule = GameSystem.FindModule<SELRINOR.Network.RPCModule>();
            rpcModule.Elimination.WriteDeckAsync(ELIMINATION_DECK_NAME, leaderCard, newDeckCardList, (ret) =>
            {
                callbackOnSuccess?.Invoke();
            }, (result) =>
            {
                Trace.Error("ModifyDeckAsync is Failed:" + result.msg);
                callbackOnFail?.Invoke();
            });
        }
        #endregion
    }
}
