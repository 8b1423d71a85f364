/*
 * Drives the arena preparation screen through message handlers: the player's record, the ranker
 * and rating tabs, the deck toggles, the start button and a deck detail popup. Awake wires the
 * listeners, shows the next reset time and starts a once-a-second countdown. It also turns on an
 * input block that stays on until InitScrollToggleIndex is handled. InitMyInfo stores the record
 * that the record button and the rating tab read later. Deck toggle indexes below the deck count
 * select saved decks; index 5 selects the deck built for this duel type, and index 6 the most
 * recent deck.
 */
using System;
using System.Collections;
using System.Linq;
using ClientMV.Data;
using ClientMV.Localization;
using ClientMV.UI.Tab;
using EvtaRel;
using EvtaRel.Data;
using ClientMV.UI.Modal;
using ClientMV.Protocol;
using ClientMV.UI.DeulResult;
using EvtaRel.Duel;
using ClientMV.Sound;
using Melvezo;
using UnityEngine;
using UnityEngine.UI;
using ArenaModule = ClientMV.ChallengeModule;

namespace ClientMV.UI.ArenaPreparation
{
    using static ClientMV.Data.DB;
    public class ArenaPreparationUIController : MVUIPartBehaviour
    {
        /// <summary>
        /// The player's arena record. The handler stores it in myInfo, where the record button
        /// listener and the rating range handler read it.
        /// </summary>
        public class InitMyInfo : MessageBase
        {
            public string Tier { get; set; }
            public int Rank { get; set; }
            public int TotalUserCount { get; set; }
            public int Win { get; set; }
            public int TodayWin { get; set; }
            public int Lose { get; set; }
            public int Concede { get; set; }
            public int Score { get; set; }
            public DrasaBex.Timestamp PenaltyResetTime { get; set; }
        }

        /// <summary>
        /// When IsTop is true, the list starts at its first entry even if the player appears in it.
        /// </summary>
        public class InitRankerList : MessageBase
        {
            public System.Collections.Generic.List<ChallengeUserInfo> Ranker { get; set; }
            public bool IsTop { get; set; }
        }

        public class InitRatingRangeList : MessageBase
        { }

        public class InitDeckToggles : MessageBase
        { }

        public class InitDeckToggleIndex : MessageBase
        { }

        /// <summary>
        /// Enables or disables one tab of the ranking TabUI by index.
        /// </summary>
        public class SetScrollToggleStatus : MessageBase
        {
            public int Index;
            public bool IsEnable;

            public bool MuteSound;
        }

        /// <summary>
        /// Handling this selects the tab and also switches off the input block that Awake turned
        /// on.
        /// </summary>
        public class InitScrollToggleIndex : MessageBase
        {
            public int Index;
        }

        public class InitStartButton : MessageBase
        {
            public bool Interactable;
        }

        [Injection] private CardModule cardModule;
        [Injection] private DeckModule deckModule;
        [Injection] private SELRINOR.Network.ServerDataModule serverDataModule;

        [SceneObject("./Top10_ScrollView")] private GameObject top10Scroll;
        [SceneObject("./RatingRange_ScrollView")] private GameObject ratingScroll;

        [SceneObject("/DeckLayer/StartBattleButton")] private Button startBattleButton;
        [SceneObject("/RankLayer/TabUI")] private TabUI tabUI;

        [SceneObject("./Text_NoRecode")] private GameObject noRecode;
        [SceneObject("./Text_TodaysRecord")] private TextTranslator todaysRecordText;
        [SceneObject("./Button_ViewMyRecord")] private Button viewRecordButton;

        [SceneObject("./RatingRange_ScrollView/Text_ResetTime")]
        private Text resetTimeText;

        [SceneObject("./RatingRange_ScrollView/Text_RemainTime")]
        private Text remainTimeText;
        /// <summary>
        /// Switched on in Awake and off only when InitScrollToggleIndex is handled.
        /// </summary>
        [SceneObject("./InputBlock")] private GameObject inputBlock;

        private InitMyInfo myInfo;
        /// <summary>
        /// The next reset time in local time. Awake computes it once, and the countdown coroutine
        /// compares against it.
        /// </summary>
        private DateTime resetDateTime;

        private Chore remainTimeChore;
        /// <summary>
        /// Indexes 0 to 4 are saved deck slots, 5 is the deck built for this duel type and 6 is the
        /// most recent deck. OpenDeckDetailPopup builds its list in the same order, so list
        /// positions match these indexes.
        /// </summary>
        private readonly int MAX_DECK_COUNT = 5;
        private readonly int MODE_DECK_INDEX = 5;
        private readonly int RECENT_DECK_INDEX = 6;
        private readonly DuelParameter.DuelType duelType = DuelParameter.DuelType.Challenge;

        protected override void Awake()
        {
            base.Awake();

            // Asks the arena module to start a duel; the click sound plays after the dispatch.
            startBattleButton.onClick.AddListener(() =>
            {
                var startDuelCall = new ArenaModule.StartDuelCall();
                startDuelCall.Dispatch();
                SoundModule.PlayUISound(UISound.Click, startBattleButton.gameObject);
            });

            // Each tab change asks the arena scene to refresh for the newly selected tab index.
            tabUI.onValueChange.AddListener((index) =>
            {
                var refreshCall = new AdvancedArenaScene.RefreshCall();
                refreshCall.CurrentIndex = index;
                refreshCall.Dispatch();
            });

            // Uses the penalty row for today's win count. If no row exists for that count, it
            // falls back to the last row of GetAllPenaltyData. It reads myInfo, so InitMyInfo must
            // be handled first; that handler makes the button interactable only when rank is above
            // zero.
            viewRecordButton.onClick.AddListener(() =>
            {
                var penaltyData = AdvancedArenaDataRepository.GetAllPenaltyData().Last();
                var winCount = myInfo.TodayWin;
                if (AdvancedArenaDataRepository.ContainsPenaltyData(winCount))
                    penaltyData = AdvancedArenaDataRepository.GetPenaltyData(winCount);

                var show = new ArenaPenaltyPopup.Show();
                show.Tier = myInfo.Tier;
                show.TodayWin = winCount;
                show.PlayerLeaderHPPer = penaltyData.MyLeaderHp;
                show.OpponentAddDefaultResource = penaltyData.OpponentResource;
                show.OpponentAddCharacterStatPer = penaltyData.OpponentATKHP;
                show.WinningBonusPoint = penaltyData.WinningStreakBonus;
                show.PenaltyResetTime = myInfo.PenaltyResetTime;
                show.Dispatch();

                SoundModule.PlayUISound(UISound.Click, viewRecordButton.gameObject);
            });

            // 리셋 시간 텍스트 출력
            var amount = 25 - DateTime.UtcNow.Hour;
            // Adds 25 minus the current UTC hour, then subtracts the current minutes. This lands
            // on 01:00 UTC of the next day; the seconds are kept. For example, at 14:37 UTC,
            // amount is 11, which gives 01:37 the next day, and minus 37 minutes gives 01:00.
            var resetHour = DateTime.UtcNow + TimeSpan.FromHours(amount);
            var resetDateTimes = resetHour - TimeSpan.FromMinutes(DateTime.UtcNow.Minute);
            // Converted to the device's local time, because the countdown compares against
            // DateTime.Now.
            resetDateTime = TimeZone.CurrentTimeZone.ToLocalTime(resetDateTimes);
            var hour = resetDateTime.Hour;
            var minute = resetDateTime.Minute;
            var meridiem = "AM";
            // Converts to a 12-hour clock. Hours 13 to 23 become 1 to 11 PM, hour 12 stays 12 PM,
            // and hour 0 prints as AM 00.
            if (hour >= 12)
            {
                if (hour > 12)
                    hour -= 12;
                meridiem = "PM";
            }

            resetTimeText.CheckDefaultFont().text = string.Format("{0} {1:00}:{2:00}", meridiem, hour, minute);

            // Runs RemainTimeChore; OnDestroy cancels it.
            remainTimeChore = Chore.Create(RemainTimeChore);
            remainTimeChore.Execute();

            inputBlock.SetActive(true);

            Debug.Log("<UI> ----- Start ArenaPreparationUIController -----", this);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            remainTimeChore.Cancel();
        }

        [Handler]
        private void Handler(InitMyInfo msg)
        {
            myInfo = msg;
            // Defaults to the first tier row. A rank of zero or less keeps that tier, shows the
            // no-record text and leaves the record button disabled.
            var tierData = AdvancedArenaDataRepository.GetAllTierData().First();
            if (msg.Rank > 0)
            {
                tierData = AdvancedArenaDataRepository.GetTierData(msg.Tier);
                noRecode.SetActive(false);
            }
            else
            {
                noRecode.SetActive(true);
            }

            // Today's win count fills the translated text's format argument before the text is
            // re-translated.
            todaysRecordText.SetStringFormatArgs(msg.TodayWin);
            todaysRecordText.ApplyTranslate();
            viewRecordButton.interactable = msg.Rank > 0;

            // Forwards the record to the MyInfo panel, with the tier display name and icon
            // resolved from tier data.
            var initCall = new MyInfo.InitMyInfo();
            initCall.TierDisplayName = tierData.DisplayName;
            initCall.TierIcon = tierData.Icon;
            initCall.Rank = msg.Rank;
            initCall.Win = msg.Win;
            initCall.TotalUserCount = msg.TotalUserCount;
            initCall.Lose = msg.Lose;
            initCall.Concede = msg.Concede;
            initCall.Score = msg.Score;
            initCall.Dispatch();
        }

        [Handler]
        private void Handler(InitRankerList msg)
        {
            // Shows the top-ranker scroll and hides the rating range scroll; the rating range
            // handler does the reverse.
            top10Scroll.SetActive(true);
            ratingScroll.SetActive(false);

            var list = new System.Collections.Generic.List<IScrollItemData>();
            foreach (var item in msg.Ranker)
            {
                var tierData = AdvancedArenaDataRepository.GetTierData(item.tier);

                // IsMyData marks rows whose user name equals the logged-in user's name.
                list.Add(new RankerListItem.ItemData
                {
                    Rank = item.rank,
                    TierDisplayName = tierData.DisplayName,
                    TierIcon = tierData.Icon,
                    Name = item.userName,
                    Win = item.win,
                    Score = item.score,
                    CardData = CardDataRepository.GetCardData(item.deck.LeaderCard),
                    IsMyData = serverDataModule.UserName == item.userName
                });
            }

            // The list starts at the player's row when it is present and IsTop is false. For
            // example, a player at index 7 with IsTop false starts at 7; otherwise the list starts
            // at 0.
            var myIndex = msg.Ranker.FindIndex(data => serverDataModule.UserName == data.userName);

            var setList = new RankerList.SetList();
            setList.List = list;
            setList.startIndex = myIndex >= 0 && !msg.IsTop ? myIndex : 0;
            setList.Dispatch();
        }

        [Handler]
        private void Hander(InitRatingRangeList msg)
        {
            // Reads myInfo.Tier, so InitMyInfo must be handled before this message.
            var setMyTier = new RatingRangeList.SetMyTier();
            setMyTier.Tier = myInfo.Tier;
            setMyTier.Dispatch();

            top10Scroll.SetActive(false);
            ratingScroll.SetActive(true);
        }

        [Handler]
        private void Handler(InitDeckToggles msg)
        {
            // Sets up the deck toggles with the saved deck count, with the mode deck and recent
            // deck toggles disabled.
            var deckCount = deckModule.GetDeckCount();
            var deckInit = new DeckToggles.InitDeckToggle();
            deckInit.DuelType = duelType;
            deckInit.DeckCount = deckCount;
            deckInit.EnableMode = false;
            deckInit.EnableRecent = false;
            deckInit.Dispatch();
        }

        [Handler]
        private void Handler(SetScrollToggleStatus msg)
        {
            tabUI.SetInteractable(msg.Index, msg.IsEnable);
        }

        [Handler]
        private void Handler(InitDeckToggleIndex msg)
        {
            var setIndex = new DeckToggles.SetDeckToggleIndex();
            // Selects the toggle of the current saved deck without playing a sound.
            setIndex.Index = deckModule.CurrentDeckIndex;
            setIndex.MuteSound = true;
            setIndex.Dispatch();
        }

        [Handler]
        private void Handler(InitScrollToggleIndex msg)
        {
            tabUI.SetIndex(msg.Index, true);
            inputBlock.SetActive(false);
        }

        [Handler]
        private void Handler(InitStartButton msg)
        {
            startBattleButton.interactable = msg.Interactable;
        }

        [Handler]
        private void Handler(DeckToggles.SelectDeckCall msg)
        {
            // Only a saved deck becomes the current deck index and triggers SaveDeck. The mode and
            // recent decks are shown without changing the saved selection. An index between the
            // deck count and 5 matches no branch; for example, with three decks, index 4 does
            // nothing.
            if (msg.Index < deckModule.GetDeckCount()) //기본 덱
            {
                var deckInfo = deckModule.GetDeckInfoByIndex(msg.Index);
                deckModule.CurrentDeckIndex = msg.Index;
                var saveMsg = new SaveDeck();
                saveMsg.Dispatch();

                SelectDeck(deckInfo);
                if (msg.PlayLeaderVoice)
                    PlayLeaderVoice(deckInfo.LeaderCard);
            }
            else if (msg.Index == MODE_DECK_INDEX) //듀얼모드에서 짠 덱
            {
                var deckInfo = RecentDeckHandler.LoadDeck(duelType);
                SelectDeck(deckInfo);
                if (msg.PlayLeaderVoice)
                    PlayLeaderVoice(deckInfo.LeaderCard);
            }
            else if (msg.Index == RECENT_DECK_INDEX) //최근에 짠 덱
            {
                var deckInfo = RecentDeckHandler.LoadRecentDeck();
                SelectDeck(deckInfo);
                if (msg.PlayLeaderVoice)
                    PlayLeaderVoice(deckInfo.LeaderCard);
            }
        }

        [Handler]
        private void Handler(DeckInfo.ShowDeckDetailCall msg)
        {
            OpenDeckDetailPopup();
        }

        /// <summary>
        /// Updates the remaining time once a second, floored to whole seconds before printing. The
        /// loop ends once local time is no longer before resetDateTime, and the last text stays
        /// shown.
        /// </summary>
        private IEnumerator RemainTimeChore()
        {
            var nowDateTimes = DateTime.Now;
            while (resetDateTime > nowDateTimes)
            {
                nowDateTimes = DateTime.Now;
                var remains = resetDateTime - nowDateTimes;
                remains = TimeSpan.FromSeconds(Math.Floor(remains.TotalSeconds));
                remainTimeText.CheckDefaultFont().text = remains.ToString();

                yield return WaitFor.Seconds(1);
            }

            yield break;
        }

        /// <summary>
        /// Pushes the leader, the card list and the deck cost to the deck panels. The cost values
        /// are the constants 12 and 11 for every deck.
        /// </summary>
        private void SelectDeck(EvtaRel.DeckInfo deckInfo)
        {
            var leaderCardData = CardDataRepository.GetCardData(deckInfo.LeaderCard);

            var deckLeaderInitCall = new DeckLeader.InitDeckLeader();
            deckLeaderInitCall.LeaderName = leaderCardData.currentAliasKey;
            deckLeaderInitCall.LeaderCardData = leaderCardData;
            deckLeaderInitCall.Dispatch();

            var deckCardListInitCall = new DeckCardList.InitDeckCardList();
            deckCardListInitCall.CardInfos = deckInfo.Cards;
            deckCardListInitCall.Dispatch();

            var deckInfoInitCall = new DeckInfo.InitDeckCost();
            deckInfoInitCall.DeckCost = 12;
            deckInfoInitCall.ValidDeckCost = 11;
            deckInfoInitCall.EnabledDetailViewButton = true;
            deckInfoInitCall.Dispatch();
        }

        /// <summary>
        /// Plays a voice picked from the leader's pool; when the pool gives null, nothing plays.
        /// </summary>
        void PlayLeaderVoice(string leaderName)
        {
            var voice = IxmeZa.VoiceHelper.SelectFromVoicePool(leaderName);
            if (voice != null)
                IxmeZa.VoiceHelper.PlayVoiceAnywhere(voice.LeaderName, voice.VoiceType, voice.VoiceIndex, 0);
        }

        /// <summary>
        /// Builds seven entries in toggle order: the five saved deck slots, then the deck for this
        /// duel type, then the most recent deck. Entries without data keep empty lists and null
        /// leader fields. Card levels come from the card module, looked up by card name.
        /// </summary>
        private void OpenDeckDetailPopup()
        {
            var deckDataList = new System.Collections.Generic.List<DeckData>();
            for (int i = 0; i < MAX_DECK_COUNT; i++)
            {
                var cardList = new System.Collections.Generic.List<CardData>();
                var cardLevelList = new System.Collections.Generic.List<int>();
                LeaderData leaderData = null;
                LeaderOffsetData leaderOffsetData = null;
                if (i < deckModule.GetDeckCount())
                {
                    foreach (var card in deckModule.GetDeckInfoByIndex(i).Cards)
                    {
                        var cardInfo = cardModule.GetCard(card.CardName);
                        var cardData = CardDataRepository.GetCardData(cardInfo.cardName.RawValue);
                        cardList.Add(cardData);
                        cardLevelList.Add(cardInfo.level);
                    }

                    var leaderName = deckModule.GetDeckInfoByIndex(i).LeaderCard;
                    leaderData = LeaderDataRepository.Find(leaderName);
                    leaderOffsetData =
                        LeaderDataRepository.GetOffsetData(leaderName, LeaderDataResolutions.ScreenResolution.Res_Properly);
                }

                deckDataList.Add(
                    new DeckData { CardDataList = cardList, CardLevelList = cardLevelList, LeaderData = leaderData, OffsetData = leaderOffsetData });
            }

            // 챌린지 기록 있는 데이터
            {
                var cardList = new System.Collections.Generic.List<CardData>();
                var cardLevelList = new System.Collections.Generic.List<int>();
                LeaderData leaderData = null;
                LeaderOffsetData leaderOffsetData = null;
                // Filled only when saved data for this duel type passes the validity check.
                if (RecentDeckHandler.CheckLoadDataValid(duelType))
                {
                    var deckInfo = RecentDeckHandler.LoadDeck(duelType);
                    foreach (var card in deckInfo.Cards)
                    {
                        var cardInfo = cardModule.GetCard(card.CardName);
                        var cardData = CardDataRepository.GetCardData(cardInfo.cardName.RawValue);
                        cardList.Add(cardData);
                        cardLevelList.Add(cardInfo.level);
                    }

                    var leaderName = deckInfo.LeaderCard;
                    leaderData = LeaderDataRepository.Find(leaderName);
                    leaderOffsetData =
                        LeaderDataRepository.GetOffsetData(leaderName, LeaderDataResolutions.ScreenResolution.Res_Properly);
                }

                deckDataList.Add(
                    new DeckData { CardDataList = cardList, CardLevelList = cardLevelList, LeaderData = leaderData, OffsetData = leaderOffsetData });
            }

            //최근 데이터
            {
                var cardList = new System.Collections.Generic.List<CardData>();
                var cardLevelList = new System.Collections.Generic.List<int>();
                LeaderData leaderData = null;
                LeaderOffsetData leaderOffsetData = null;
                // Filled only when recent deck data passes the validity check.
                if (RecentDeckHandler.CheckLoadDataValid())
                {
                    var deckInfo = RecentDeckHandler.LoadRecentDeck();
                    foreach (var card in deckInfo.Cards)
                    {
                        var cardInfo = cardModule.GetCard(card.CardName);
                        var cardData = CardDataRepository.GetCardData(cardInfo.cardName.RawValue);
                        cardList.Add(cardData);
                        cardLevelList.Add(cardInfo.level);
                    }

                    var leaderName = deckInfo.LeaderCard;
                    leaderData = LeaderDataRepository.Find(leaderName);
                    leaderOffsetData =
                        LeaderDataRepository.GetOffsetData(leaderName, LeaderDataResolutions.ScreenResolution.Res_Properly);
                }

                deckDataList.Add(
                    new DeckData { CardDataList = cardList, CardLevelList = cardLevelList, LeaderData = leaderData, OffsetData = leaderOffsetData });
            }

            // Passes the duel type, the seven-entry list and the current saved deck index to the
            // popup.
            var deckDetailInitCall = new ModalModule.OpenStageDeckDetailPopup();
            deckDetailInitCall.DuelType = duelType;
            deckDetailInitCall.DeckDataList = deckDataList;
            deckDetailInitCall.CurrentIndex = deckModule.CurrentDeckIndex;
            deckDetailInitCall.Dispatch();
        }
    }
}
