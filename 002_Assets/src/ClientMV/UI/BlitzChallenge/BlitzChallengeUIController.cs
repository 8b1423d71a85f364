/*
 * Drives the Blitz Challenge lobby screen, which covers tab switching, deck buttons, the
 * start-battle button, the penalty record popup, and a countdown to the next daily reset. Data
 * comes in through the nested message types handled here, and results go out as messages
 * dispatched to other parts and modules. InitMyInfo stores myInfo, which the view-record button
 * and the rating-range handler read later, so InitMyInfo has to arrive before either is used.
 * Awake shows an input blocker, and it is removed once InitScrollToggleIndex or InitializeDeck is
 * handled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ClientMV.Data;
using ClientMV.Protocol;
using ClientMV.UI.ArenaPreparation;
using ClientMV.UI.Modal;
using ClientMV.UI.Tab;
using EvtaRel;
using Melvezo;
using IxmeZa;
using DrasaBex;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DeckInfo = EvtaRel.DeckInfo;
using DeckType = ClientMV.DeckEditor.DeckType;

namespace ClientMV.UI.BlitzChallenge
{
    using static ClientMV.Data.DB;
    public class BlitzChallengeUIController : MVUIPartBehaviour
    {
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
            public Timestamp PenaltyResetTime { get; set; }
        }

        public class InitRankerList : MessageBase
        {
            public List<BlitzChallengeUserInfo> Ranker { get; set; }
            public bool IsNear { get; set; }
            public string UserName { get; set; }
            public Dictionary<long, UserCacheItem> UserCaches { get; set; }
        }

        public class InitRatingRangeList : MessageBase
        {
        }

        public class SetScrollToggleStatus : MessageBase
        {
            public int Index;
			public bool IsEnable;
            public bool MuteSound;
        }

        public class InitScrollToggleIndex : MessageBase
        {
            public int Index;
        }

        public class InitializeDeck : MessageBase
        {
            public DeckInfo DeckInfo;
        }

        public class InitStartButton : MessageBase
        {
            public bool Interactable;
        }

        [SceneObject("./TabUI")]
        private TabUI tabUI;

        [SceneObject("./Top10_ScrollView")]
        private GameObject top10Scroll;

        [SceneObject("./RatingRange_ScrollView")]
        private GameObject ratingScroll;

        [SceneObject("./Button_DeckSelect/Text")]
        private Text deckSelectButtonText;

        [SceneObject("./Button_DeckSelect")]
        private Button deckSelectButton;

        [SceneObject("./Button_DeckEdit")]
        private Button deckEditButton;

        [SceneObject("./Button_DeckDetailView")]
        private Button deckDetailViewButton;

        [SceneObject("./Text_NoRecode")]
        private GameObject noRecode;

        [SceneObject("./Text_TodaysRecord")]
        private ClientMV.Localization.TextTranslator todaysRecordText;

        [SceneObject("./Button_ViewMyRecord")]
        private Button viewRecordButton;

        [SceneObject("./StartBattleButton")]
        private Button startBattleButton;

        [SceneObject("./RatingRange_ScrollView/Text_ResetTime")]
        private Text resetTimeText;

        [SceneObject("./RatingRange_ScrollView/Text_RemainTime")]
        private Text remainTimeText;

        [SceneObject("./InputBlock")]
        private GameObject inputBlock;

        /// <summary>
        /// Latest InitMyInfo message; null until the first one is handled.
        /// </summary>
        private InitMyInfo myInfo;
        /// <summary>
        /// Local time of the next reset. It is computed once in Awake and read by the countdown
        /// coroutine.
        /// </summary>
        DateTime resetDateTime;
        /// <summary>
        /// Countdown task started in Awake. OnDestroy cancels it so it stops writing to
        /// remainTimeText.
        /// </summary>
        private Chore remainTimeChore;

        protected override void Awake()
        {
            base.Awake();
            // Tab changes are not applied here; each one is forwarded as a RefreshCall with the
            // new index. The visible scroll view changes only in the InitRankerList and
            // InitRatingRangeList handlers.
            tabUI.onValueChange.AddListener((int index) => {
                new BlitzChallengeSceneModule.RefreshCall()
                {
                    CurrentIndex = index
                }.Dispatch();
            });

            // The select button is hidden, but SelectDeck still updates its text.
            deckSelectButton.SetActive(false);

            deckEditButton.onClick.AddListener(() =>
            {
                new MVStateModule.SwitchToContentsDeckEditor()
                {
                    DeckEditorDescription = new ClientMV.DeckEditor.ContentsDeckEditorModule.Description()
                    {
                        DeckType = DeckType.Blitz,
                        DuelType = EvtaRel.Duel.DuelType.BlitzChallenge,
                    }
                }.Dispatch();
            });

            deckDetailViewButton.onClick.AddListener(() =>
            {
                new ModalModule.OpenDeckDetailViewPopup
                {
                    DeckSelectable = false,
                    DeckType = DeckType.Blitz,
                }.Dispatch();
                    
                ClientMV.Sound.SoundModule.PlayUISound(ClientMV.Sound.UISound.Click, deckDetailViewButton.gameObject);
            });

            startBattleButton.onClick.AddListener(() =>
            {
                new BlitzChallengeModule.StartDuelCall().Dispatch();
                ClientMV.Sound.SoundModule.PlayUISound(ClientMV.Sound.UISound.Click, startBattleButton.gameObject);
            });

            viewRecordButton.onClick.AddListener(() =>
            {
                // Starts from the last penalty entry, which is used whenever today's win count has
                // no entry of its own. For example, with entries for 0–5 wins and TodayWin 8, the
                // last entry is shown.
                BlitzChallengePenaltyData nextPenaltyData = BlitzChallengeDataRepository.GetAllPenaltyData().Last();

                int nextWin = myInfo.TodayWin;
                if (BlitzChallengeDataRepository.ContainsPenaltyData(nextWin))
                {
                    nextPenaltyData = BlitzChallengeDataRepository.GetPenaltyData(nextWin);
                }

                new BlitzChallengePenaltyPopup.Show
                {
                    Tier = myInfo.Tier,
                    TodayWin = nextWin,
                    PlayerLeaderHPPer = nextPenaltyData.MyLeaderHp,
                    MyActionCardCost = nextPenaltyData.MyActionCardCost,
                    OpponentAddCharacterStatPer = nextPenaltyData.OpponentATKHP,
                    WinningBonusPoint = nextPenaltyData.WinningStreakBonus,
                    PenaltyResetTime = myInfo.PenaltyResetTime,
                }.Dispatch();

                ClientMV.Sound.SoundModule.PlayUISound(ClientMV.Sound.UISound.Click, viewRecordButton.gameObject);
            });

            // Same reset rule as the penalty popup: 01:00 UTC the next day with the minutes
            // stripped. For example, 23:10 UTC gives hourR 2, and the result is 01:00. It is
            // computed only once, when the screen wakes.
            int hourR = 25 - DateTime.UtcNow.Hour;
            DateTime serverResetTimeUTC = DateTime.UtcNow + TimeSpan.FromHours(hourR) - TimeSpan.FromMinutes(DateTime.UtcNow.Minute);
            resetDateTime = TimeZone.CurrentTimeZone.ToLocalTime(serverResetTimeUTC);
            var nextDayHour = resetDateTime.Hour;
            var nextDayMinute = resetDateTime.Minute;
            string ampm = "AM";
            if (nextDayHour >= 12)
            {
                if (nextDayHour > 12)
                    nextDayHour -= 12;
                ampm = "PM";
            }
            this.resetTimeText.CheckDefaultFont().text = string.Format("{0} {1:00}:{2:00}", ampm, nextDayHour, nextDayMinute);

            // The countdown runs from Awake, independent of any incoming message.
            remainTimeChore = Chore.Create(RemainTimeChore);
            remainTimeChore.Execute();

            // Input stays blocked until InitScrollToggleIndex or InitializeDeck is handled.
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
            this.myInfo = msg;

            // An unranked player (Rank 0 or less) is shown the repository's first tier and the
            // no-record label. For that player, the view-record button is disabled further down.
            var myTierData = BlitzChallengeDataRepository.GetAllTierData().First();
            if (msg.Rank > 0)
            {
                myTierData = BlitzChallengeDataRepository.GetTierData(msg.Tier);
                this.noRecode.SetActive(false);
            }
            else
            {
                this.noRecode.SetActive(true);
            }

            this.todaysRecordText.SetStringFormatArgs(msg.TodayWin);
            this.todaysRecordText.ApplyTranslate();

            viewRecordButton.interactable = msg.Rank > 0;

            new ArenaPreparation.MyInfo.InitMyInfo
            {
                TierDisplayName = myTierData.DisplayName,
                TierIcon = myTierData.Icon,
                Rank = msg.Rank,
                Win = msg.Win,
                TotalUserCount = msg.TotalUserCount,
                Lose = msg.Lose,
                Concede = msg.Concede,
                Score = msg.Score
            }.Dispatch();
        }

        [Handler]
        private void Handler(InitRankerList msg)
        {
            this.top10Scroll.SetActive(true);
            this.ratingScroll.SetActive(false);

            var list = new List<IScrollItemData>();
            foreach (var ranker in msg.Ranker)
            {
                var tier = BlitzChallengeDataRepository.GetTierData(ranker.tier);
                // Every ranker's userId must be a key in UserCaches, because First throws when
                // nothing matches.
                UserCacheItem userInfo = msg.UserCaches.First(x => x.Key == ranker.userId).Value;

                list.Add(new RankerListItem.ItemData
                {
                    Rank = ranker.rank,
                    TierDisplayName = tier.DisplayName,
                    TierIcon = tier.Icon,
                    Name = ranker.userName,
                    Level = ranker.userLevel,
                    Win = ranker.win,
                    Score = ranker.score,
                    DeckInfo = ranker.deck,
                    DeckType = DeckType.Blitz,
                    IsMyData = msg.UserName == ranker.userName,
                    GuildName = userInfo.isInGuild ? userInfo.guildName : string.Empty,
                    GuildLevel = userInfo.guildLevel,
                    Title = userInfo.title == null ? null : EnumImpl<TitleName>.FromRawValue(userInfo.title)
                });
            }

            // The player's own row is found by user name, and the result is -1 when the player is
            // not in the list.
            var myIndex = msg.Ranker.FindIndex((BlitzChallengeUserInfo data) =>
            {
                return msg.UserName == data.userName;
            });
            int startIndex = 0;
            // The list starts at the player's own row only when near mode is requested, the player
            // is present, and there are more than 8 entries. For example, IsNear with 20 entries
            // and the player at index 12 gives startIndex 12. Any other case starts at index 0.
            bool nearState = msg.IsNear && myIndex >= 0 && msg.Ranker.Count > 8;

            if (nearState)
                startIndex = myIndex;

            new RankerList.SetList { List = list, startIndex = startIndex }.Dispatch();
        }

        [Handler]
        private void Hander(InitRatingRangeList msg)
        {
            // Reads myInfo.Tier, so InitMyInfo must have been handled first.
            new BlitzChallengeRatingRangeList.SetMyTier { Tier = myInfo.Tier }.Dispatch();

            this.top10Scroll.SetActive(false);
            this.ratingScroll.SetActive(true);
        }

        [Handler]
        private void Handler(SetScrollToggleStatus msg)
        {
            this.tabUI.SetInteractable(msg.Index, msg.IsEnable);
        }

        [Handler]
        private void Handler(InitScrollToggleIndex msg)
        {
            this.tabUI.SetIndex(msg.Index);
            // Either this handler or InitializeDeck clears the blocker, whichever comes first.
            this.inputBlock.SetActive(false);
        }

        [Handler]
        private void Handler(InitStartButton msg)
        {
            this.startBattleButton.interactable = msg.Interactable;
        }

        [Handler]
        private void Handler(InitializeDeck msg)
        {
            SelectDeck(msg.DeckInfo);
            this.inputBlock.SetActive(false);
        }

        [Handler]
        private void Handler(DeckModule.UpdateCurrentDeck msg)
        {
            // Deck changes from DeckModule refresh the same leader and card displays but leave the
            // input blocker as it is.
            SelectDeck(msg.DeckInfo);
        }

        IEnumerator RemainTimeChore()
        {
            // Uses local DateTime.Now to match the local resetDateTime. Remaining time is floored
            // to whole seconds so ToString prints hh:mm:ss with no fraction, and the label
            // refreshes once per second.
            DateTime nowDateTimes = DateTime.Now;
            while (resetDateTime > nowDateTimes)
            {
                nowDateTimes = DateTime.Now;
                var remain = resetDateTime - nowDateTimes;
                remain = TimeSpan.FromSeconds(Math.Floor(remain.TotalSeconds));
                this.remainTimeText.CheckDefaultFont().text = remain.ToString();

                yield return WaitFor.Seconds(1.0f);
            }
        }

        private void SelectDeck(DeckInfo deckInfo)
        {
            // Updates the button label, then looks up the leader card and dispatches it with the
            // card list to the DeckLeader and DeckCardList parts.
            this.deckSelectButtonText.text = deckInfo.GetDisplayName();

            var leaderCard = CardDataRepository.GetCardData(deckInfo.LeaderCard);

            new DeckLeader.InitDeckLeader
            {
                LeaderName = leaderCard.currentAliasKey,
                LeaderCardData = leaderCard,
            }.Dispatch();

            new DeckCardList.InitDeckCardList
            {
                CardInfos = deckInfo.Cards
            }.Dispatch();
        }

        private void PlayLeaderVoice(string leaderName)
        {
            // Nothing plays when the voice pool yields no entry.
            var selectVoice = VoiceHelper.SelectFromVoicePool(leaderName);
            if (selectVoice != null)
            {
                VoiceHelper.PlayVoiceAnywhere(selectVoice.LeaderName, selectVoice.VoiceType, selectVoice.VoiceIndex);
            }
        }
    }
}
