/*
 * Drives the ranking PVP standby page. On registration it pushes a UI history entry, sets up the
 * deck toggles and the selected index, and starts a chore that loads season and ranking data. The
 * handlers respond to deck selection, deck detail requests and duel start by reading DeckModule
 * and RecentDeckHandler and dispatching UI messages. User decks occupy indices below
 * MAX_DECK_COUNT, index 5 is the deck saved for this duel type and index 6 is the most recently
 * used deck, the same layout the detail popup list follows.
 */
namespace ClientMV.UI.PVP
{
    using SELRINOR.Network;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using ClientMV.Data;
    using static ClientMV.Data.DB;
    using ClientMV.Protocol;
    using ClientMV.UI;
    using ClientMV.UI.ArenaPreparation;
    using static ClientMV.UI.ArenaPreparation.DeckCardList;
    using static ClientMV.UI.ArenaPreparation.DeckInfo;
    using static ClientMV.UI.ArenaPreparation.DeckLeader;
    using static ClientMV.UI.ArenaPreparation.DeckToggles;
    using static ClientMV.UI.ArenaPreparation.MyInfo;
    using ClientMV.UI.DeckEditor;
    using ClientMV.UI.Rank;
    using static ClientMV.UI.Rank.RankStandByPage;
    using ClientMV.UI.Modal;
    using EvtaRel;
    using EvtaRel.Data;
    using EvtaRel.Duel;
    using Melvezo;
    using DrasaBex;
    using DeckInfo = EvtaRel.DeckInfo;

    internal class PVPRankPageController : Module
    {
        [Injection]
        private RankingManagerModule rankModule;

        [Injection]
        private ServerDataModule serverDataModule;

        [Injection]
        private CardModule cardModule;

        [Injection]
        private DeckModule deckModule;

        /// <summary>
        /// Created in OnRegistered around UpdateRankDataChore and executed once there.
        /// </summary>
        private Chore updateRankDataChore;

        /// <summary>
        /// The five user-deck slots come first, so the mode deck and the recent deck sit at indices
        /// 5 and 6 directly after them.
        /// </summary>
        private readonly int MAX_DECK_COUNT = 5;
        private readonly int MODE_DECK_INDEX = 5;
        private readonly int RECENT_DECK_INDEX = 6;

        private readonly DuelParameter.DuelType duelType = DuelParameter.DuelType.RankingPVP;
        public PVPRankPageController()
        {
        }

        public override void OnRegistered()
        {
            UIHistoryModule.PushHistory pushHistory = new UIHistoryModule.PushHistory();
            pushHistory.Name = "Rank";
            pushHistory.NameKey = "Text/UIHistory/UIHistoryData/Name/Rank";
            // Going back from this page switches the app to the Battle state.
            pushHistory.OnBack = delegate { new MVStateModule.SwitchToState(MVStateModule.State.Battle).Dispatch(); };
            pushHistory.Dispatch();

            int deckCount = deckModule.GetDeckCount();
            InitDeckToggle initDeckToggle = new InitDeckToggle();
            initDeckToggle.DuelType = duelType;
            initDeckToggle.DeckCount = deckCount;
            // The mode and recent toggles are turned off on this page, so only user decks are
            // offered as toggles.
            initDeckToggle.EnableMode = false;
            initDeckToggle.EnableRecent = false;

            initDeckToggle.Dispatch();

            SetDeckToggleIndex setDeckToggleIndex = new SetDeckToggleIndex();
            // Restores the stored current deck index on entry, with the selection sound muted.
            setDeckToggleIndex.Index = deckModule.CurrentDeckIndex;
            setDeckToggleIndex.MuteSound = true;
            setDeckToggleIndex.Dispatch();

            // Data loading starts only after the toggles and the index have been dispatched.
            updateRankDataChore = Chore.Create(UpdateRankDataChore);
            updateRankDataChore.Execute();
        }

        [Handler]
        private void OnHandler(ClientMV.UI.Rank.RankStandByPage.StartRankDuel msg)
        {
            // The deck at the current index becomes the scripted deck and is saved as this duel
            // type's recent deck before matching begins.
            deckModule.ScriptedDeckInfo = deckModule.GetDeckInfoByIndex(deckModule.CurrentDeckIndex);
            RecentDeckHandler.SaveCurrentDuel(deckModule.ScriptedDeckInfo, DuelParameter.DuelType.RankingPVP);
            new MVStateModule.SwitchToMatching(DuelParameter.DuelType.RankingPVP).Dispatch();
        }

        [Handler]
        private void OnHandler(SelectDeckCall msg)
        {
            // A user-deck index updates CurrentDeckIndex and dispatches SaveDeck before the leader
            // and card views are refreshed. Indices 5 and 6 only refresh the views and leave
            // CurrentDeckIndex unchanged, and any other index does nothing.
            if (msg.Index < deckModule.GetDeckCount())
            {
                DeckInfo deckInfo = deckModule.GetDeckInfoByIndex(msg.Index);
                deckModule.CurrentDeckIndex = msg.Index;
                new DeckEditorMessage.SaveDeck().Dispatch();
                SelectDeck(deckInfo);
            }
            else if (msg.Index == this.MODE_DECK_INDEX)
            {
                // Loads the deck saved for the RankingPVP duel type.
                DeckInfo deckInfo = RecentDeckHandler.LoadDeck(duelType);
                SelectDeck(deckInfo);
            }
            else if (msg.Index == this.RECENT_DECK_INDEX)
            {
                DeckInfo deckInfo = RecentDeckHandler.LoadRecentDeck();
                SelectDeck(deckInfo);
            }
        }

        [Handler]
        private void OnHandler(ShowDeckDetailCall msg)
        {
            var deckDataList = new List<DeckData>();

            // The list always has seven entries: five user slots padded with empty DeckData, then
            // the mode deck, then the recent deck. For example, with 3 decks, entries 3 and 4 are
            // empty.
            for (int i = 0; i < this.MAX_DECK_COUNT; i++)
            {
                if (i < deckModule.GetDeckCount())
                {
                    deckDataList.Add(CreateDeckData(deckModule.GetDeckInfoByIndex(i)));
                }
                else
                {
                    deckDataList.Add(CreateDeckData(null));
                }
            }

            // A saved deck is added only when its stored data passes CheckLoadDataValid; otherwise
            // an empty entry keeps the index layout intact.
            if (RecentDeckHandler.CheckLoadDataValid(duelType))
            {
                deckDataList.Add(CreateDeckData(RecentDeckHandler.LoadDeck(duelType)));
            }
            else
            {
                deckDataList.Add(CreateDeckData(null));
            }

            if (RecentDeckHandler.CheckLoadDataValid())
            {
                deckDataList.Add(CreateDeckData(RecentDeckHandler.LoadRecentDeck()));
            }
            else
            {
                deckDataList.Add(CreateDeckData(null));
            }

            OpenStageDeckDetailPopup openStageDeckDetailPopup = new OpenStageDeckDetailPopup();
            openStageDeckDetailPopup.DuelType = this.duelType;
            openStageDeckDetailPopup.DeckDataList = deckDataList;
            openStageDeckDetailPopup.CurrentIndex = deckModule.CurrentDeckIndex;
            openStageDeckDetailPopup.Dispatch();
        }

        private void SelectDeck(DeckInfo deckInfo)
        {
            // The leader's card data is looked up from the deck's leader card key and supplies
            // both the displayed alias key and the data object.
            CardData leaderCardData = CardDataRepository.GetCardData(deckInfo.LeaderCard);

            InitDeckLeader initDeckLeader = new InitDeckLeader();
            initDeckLeader.LeaderName = leaderCardData.currentAliasKey;
            initDeckLeader.LeaderCardData = leaderCardData;
            initDeckLeader.Dispatch();

            InitDeckCardList initDeckCardList = new InitDeckCardList();
            initDeckCardList.CardInfos = deckInfo.Cards;
            initDeckCardList.Dispatch();

            InitDeckCost initDeckCost = new InitDeckCost();
            // The cost values are fixed numbers and are not derived from deckInfo.
            initDeckCost.DeckCost = 12;
            initDeckCost.ValidDeckCost = 11;
            initDeckCost.EnabledDetailViewButton = true;
            initDeckCost.Dispatch();
        }

        /// <summary>
        /// A null deckInfo yields empty card and level lists with null leader and offset data,
        /// which the detail popup uses for empty slots. For each card, the level comes from the
        /// card row in CardModule, and the card data is looked up by that row's raw card name.
        /// </summary>
        private DeckData CreateDeckData(DeckInfo deckInfo)
        {
            var cardDataList = new List<CardData>();
            var cardLevelList = new List<int>();
            LeaderData leaderData = null;
            LeaderOffsetData offsetData = null;

            if (deckInfo != null)
            {
                foreach (CardInfo cardInfo in deckInfo.Cards)
                {
                    CardRow cardRow = cardModule.GetCard(cardInfo.CardName);
                    CardData cardData = CardDataRepository.GetCardData(cardRow.cardName.RawValue);

                    cardDataList.Add(cardData);
                    cardLevelList.Add(cardRow.level);
                }

                string deckLeader = deckInfo.LeaderCard;

                leaderData = LeaderDataRepository.Find(deckLeader);
                // Offset data is taken for the Res_Properly screen resolution.
                offsetData = LeaderDataRepository.GetOffsetData(deckLeader, LeaderDataResolutions.ScreenResolution.Res_Properly);
            }

            return new DeckData
            {
                CardDataList = cardDataList,
                CardLevelList = cardLevelList,
                LeaderData = leaderData,
                OffsetData = offsetData
            };
        }

        /// <summary>
        /// Runs two request-and-wait steps in order. It reads the season info, then reads the
        /// ranking list using the last season's key. Each request is issued before waiting for its
        /// completion message.
        /// </summary>
        private IEnumerator UpdateRankDataChore()
        {
            rankModule.ReadSeasonInfo();
            var seasonInfoSignal = WaitFor.Message<RankingManagerModule.ReadSeasonInfoComplete>();
            yield return seasonInfoSignal;

            string seasonKey = seasonInfoSignal.Message.LastSeason.seasonKey;
            // The remaining season time is the schedule's end minus the current UTC time, so it is
            // negative once the end has passed and zero when there is no schedule.
            TimeSpan seasonEndTime = seasonInfoSignal.Message.Schedule != null ?
                seasonInfoSignal.Message.Schedule.endTime - Timestamp.FromDateTime(DateTime.UtcNow, Timezone.UTC) : TimeSpan.Zero;

            rankModule.ReadRankingList(seasonKey);
            var rankingListSignal = WaitFor.Message<RankingManagerModule.ReadRankingListComplete>();
            yield return rankingListSignal;
            RankingManagerModule.ReadRankingListComplete data = rankingListSignal.Message;

            PVPRankData rankData = new PVPRankData(data.TopRankers, data.NearbyRankers, data.MyRank) { SeasonEndTime = seasonEndTime };
            // Finds the current user among the nearby rankers by user name, and falls back to a
            // new PVPUserData when the user is not listed.
            PVPUserData pvpData = rankData.NearUsers.Find(user => user.UserName == serverDataModule.UserName) ?? new PVPUserData();

            InitMyInfo initMyInfo = new InitMyInfo();
            initMyInfo.Tier = pvpData.Tier.Icon;
            initMyInfo.Rank = pvpData.Rank;
            initMyInfo.Win = pvpData.Win;
            initMyInfo.Lose = pvpData.Lose;
            // Score is always sent as 0.
            initMyInfo.Score = 0;
            initMyInfo.Dispatch();

            InitializeRankList initializeRankList = new InitializeRankList();
            initializeRankList.PVPRankData = rankData;
            // Only a positive rank marks the list as containing the player's own rank.
            initializeRankList.isMyRank = pvpData.Rank > 0;
            initializeRankList.Dispatch();
        }
    }
}
