/*
 * Builds the infinity-mode ranking screen. Server ranker records are paired with cached user
 * details to make row data, and each row item renders one entry. The main UI switches between a
 * my-rank list, a top-100 list and a description panel. The Initialize message supplies both lists
 * and shows the object, and each list is filled the first time its tab is shown. After a drag on
 * the top-100 list ends, a coroutine waits for scrolling to stop. If the content was pulled past
 * its end, it asks the story module for more ranks after the last shown row and merges them into a
 * rank-keyed sorted dictionary.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ClientMV.Data;
using ClientMV.Localization;
using ClientMV.Protocol;
using ClientMV.Sound;
using ClientMV.UI.Modal;
using ClientMV.UI.StateSelector;
using ClientMV.UI.Tab;
using EvtaRel;
using EvtaRel.Data;
using Melvezo;
using SELRINOR.Network;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI.InfinityMode
{
    using static ClientMV.Data.DB;
    /// <summary>
    /// Read-only row model. Rank, name, turns, floor and deck come from the ranker record; level,
    /// guild and title come from the user cache entry.
    /// </summary>
    public class InfinityModeRankingScrollData : IScrollItemData
    {
        public readonly int Rank;
        public readonly string UserName;
        public readonly int UserLevel;
        public readonly bool IsMyRank;
        public readonly int TotalTurn;
        public readonly int FloorIndex;
        public readonly string GuildName;
        public readonly int? GuildLevel;
        public readonly DeckInfo DeckInfo;
        public readonly TitleName Title;

        public InfinityModeRankingScrollData(InfinityRanker data, UserCacheItem cacheItem)
        {
            Rank = data.rank;
            UserName = data.userName;
            UserLevel = cacheItem.level;
            TotalTurn = data.totalTurn;
            FloorIndex = data.floor;
            GuildName = cacheItem.guildName;
            GuildLevel = cacheItem.guildLevel;
            DeckInfo = data.deck;
            // A null cached title stays null, so the row hides its title group instead of looking
            // one up.
            Title = cacheItem.title == null ? null : TitleName.FromRawValue(cacheItem.title);

            var serverDataModule = GameSystem.FindModule<ServerDataModule>();
            // A row counts as the player's own only when a ServerDataModule is found and its user
            // name equals this ranker's name exactly. Without that module, no row is marked.
            IsMyRank = serverDataModule != null && UserName == serverDataModule.UserName;
        }
    }

    public class InfinityModeRankScrollItem : ScrollItem
    {
        [SceneObject("./")]
        private StateSelector_V3 selector;
        [SceneObject("./")]
        private Button button;
        [SceneObject("./Text_RankNumber")]
        private Text rankText;
        [SceneObject("./Text_UserName")]
        private Text userNameText;
        [SceneObject("./Text_UserScore")]
        private TextTranslator scoreText;
        [SceneObject("./Text_GuildName")]
        private Text guildNameText;
        [SceneObject("./Text_GuildLevel")]
        private Text guildLevelText;
        [SceneObject("./CARD_Leader")]
        private CardView cardLeader;
        [SceneObject("./TitleGroup")]
        private GameObject titleGroup;
        [SceneObject("./UserTitleText")]
        private Text userTitleText;

        private InfinityModeRankingScrollData data;

        /// <summary>
        /// Read by the ranking UI from the last built row and used as the starting point when it
        /// requests more entries.
        /// </summary>
        public int Rank { get; private set; }

        protected override void Awake()
        {
            base.Awake();
            button.onClick.AddListener(OnTouch);
        }

        public override void SetData(IScrollItemData scrollData)
        {
            // Data of any other type casts to null and leaves the row unchanged.
            data = scrollData as InfinityModeRankingScrollData;

            if (data != null)
            {
                // The player's own row and rows without a deck stay untappable, because OnTouch
                // sends this row's deck to the detail popup.
                button.interactable = !data.IsMyRank && data.DeckInfo != null;
                selector.Set(data.IsMyRank ? "MyRankingItem" : "Default");
                Rank = data.Rank;
                rankText.CheckDefaultFont().text = data.Rank.ToString();
                userNameText.CheckDefaultFont().text = data.UserName;

                var stageData = InfinityModeDataRepository.GetStageData(data.FloorIndex);
                int stageNum;
                // When the floor has no stage data, the score text is not updated for this row.
                if (stageData != null)
                {
                    stageNum = stageData.Number;
                    // Score arguments are the stage number and total turns; stage 12 cleared in 87
                    // turns passes (12, 87).
                    scoreText.SetStringFormatArgs(stageNum, data.TotalTurn);
                    scoreText.ApplyTranslate();
                }

                guildNameText.SetActive(!data.GuildName.IsNullOrEmpty());
                guildNameText.CheckDefaultFont().text = data.GuildName;
                // A guild level of 7 renders as "LV. 7"; a null level gives empty text.
                guildLevelText.CheckDefaultFont().text = data.GuildLevel != null ? $"LV. {data.GuildLevel.Value}" : string.Empty;
                
                // The leader card view is only set when both the deck and its leader's card data
                // exist.
                if (data.DeckInfo != null)
                {
                    var leaderCardData = CardDataRepository.GetCardData(data.DeckInfo.LeaderCard);

                    if (leaderCardData != null)
                    {
                        cardLeader.Set(leaderCardData);
                    }
                }

                if (data.Title != null)
                {
                    var titleData = TitleDataRepository.Get(data.Title);
                    var titleName = LocalizationDataRepository.TranslateText(titleData.DisplayNameKey);
                    titleGroup.SetActive(true);
                    userTitleText.CheckDefaultFont().text = titleName;
                }
                else
                {
                    titleGroup.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Opens the opponent deck popup with this row's user name, level and deck. It is reachable
        /// only when SetData made the button interactable.
        /// </summary>
        private void OnTouch()
        {
            var msg = new ModalModule.OpenOpponentDeckDetailViewPopup();

            msg.UserName = data.UserName;
            msg.UserLevel = data.UserLevel;
            msg.DeckInfo = data.DeckInfo;

            msg.Dispatch();
            SoundModule.PlayUISound(UISound.Click, button.gameObject);
        }
    }

    public class InfinityModeRankingUI : MVUIPartBehaviour
    {
        /// <summary>
        /// Carries both lists; the handler below reads them once and keeps references.
        /// </summary>
        public class Initialize : Melvezo.MessageBase
        {
            public List<InfinityModeRankingScrollData> MyRankList;
            public List<InfinityModeRankingScrollData> Top100RankList;
        }
        
        [SceneObject("./TabUI")]
        private TabUI tabUI;
        [SceneObject("./MyRankScrollRect")]
        private MVScrollRect myRankScrollRect;
        [SceneObject("./Top100ScrollRect")]
        private MVScrollRect top100ScrollRect;
        [SceneObject("./ModeDescGroup")]
        private GameObject ModeDescGroup;

        /// <summary>
        /// Position of the player's own row in myRankList, used to centre that list; 0 when the
        /// player's row is absent.
        /// </summary>
        private int myRankStartIndex;
        private List<InfinityModeRankingScrollData> myRankList;
        /// <summary>
        /// Top-100 entries keyed by rank, so fetched pages merge in rank order and a re-fetched
        /// rank replaces the older entry.
        /// </summary>
        private SortedDictionary<int, InfinityModeRankingScrollData> top100Ranks;

        /// <summary>
        /// The pending paging coroutine. It is restarted on each drag end, so only the latest drag
        /// is checked, and it is cancelled on destroy.
        /// </summary>
        private Chore AddTop100ListChore;

        public enum Tab
        {
            MyRank,
            Top100,
            ModeDesc
        }

        protected override void Awake()
        {
            base.Awake();

            top100ScrollRect.OnDragEnd = () =>
            {
                AddTop100ListChore?.Cancel();
                AddTop100ListChore = Chore.Execute(AddTop100List);
            };
            
            tabUI.onValueChange.AddListener(OnChangeTab);
            tabUI.ResetIndex();
            
            // Stays hidden until the Initialize handler activates it.
            gameObject.SetActive(false);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            AddTop100ListChore?.Cancel();
        }

        [Handler]
        void Handler(Initialize msg)
        {
            gameObject.SetActive(true);

            myRankList = msg.MyRankList;
            myRankStartIndex = myRankList.FindIndex(data => data.IsMyRank);
            if (myRankStartIndex < 0)
            {
                myRankStartIndex = 0;
            }
            
            // Ranks become dictionary keys, so ToDictionary throws if two incoming entries share a
            // rank.
            var aResult = msg.Top100RankList.ToDictionary(x => x.Rank, x => x);
            top100Ranks = new SortedDictionary<int, InfinityModeRankingScrollData>(aResult);

            // An empty MyRankList opens the description tab and disables the my-rank tab; an empty
            // top-100 list disables that tab.
            tabUI.SetIndex(msg.MyRankList.Count <= 0 ? (int) Tab.ModeDesc : (int) Tab.MyRank, true);
            tabUI.SetInteractable((int) Tab.MyRank, msg.MyRankList.Count > 0);
            tabUI.SetInteractable((int) Tab.Top100, msg.Top100RankList.Count > 0);
        }
        
        private void OnChangeTab(int index)
        {
            myRankScrollRect.SetActive(index == (int) Tab.MyRank);
            top100ScrollRect.SetActive(index == (int) Tab.Top100);
            ModeDescGroup.SetActive(index == (int) Tab.ModeDesc);

            switch ((Tab) index)
            {
                case Tab.MyRank:
                    // Data is set only on the first visit to a tab; later visits just scroll.
                    if (myRankScrollRect.GetDataList().Count == 0)
                    {
                        myRankScrollRect.SetData(myRankList);
                    }
                    
                    // Centres the player's row, passing 0.5 as the move time.
                    myRankScrollRect.MoveToItem(myRankStartIndex, MVScrollRect.SnapPosition.Center, 0.5f, true);
                    
                    break;

                case Tab.Top100:
                    // The first visit loads the sorted values; later visits scroll back to the
                    // front instead.
                    if(top100ScrollRect.GetDataList().Count == 0)
                        top100ScrollRect.SetData(top100Ranks.Values.ToList());
                    else
                        top100ScrollRect.MoveToFront(0.5f);
                    
                    break;

                case Tab.ModeDesc:
                    break;
            }
        }
        
        private IEnumerator AddTop100List()
        {
            var scrollOver = false;

            // Polls each frame until the scroll stops. Content y plus viewport height beyond
            // content height means the view went past the bottom; y 900 plus height 400 exceeds
            // content 1200.
            while (top100ScrollRect.velocity != Vector2.zero)
            {
                {
                    var a = top100ScrollRect.content.anchoredPosition;

                    if ((a.y + top100ScrollRect.viewport.rect.height) > top100ScrollRect.content.sizeDelta.y)
                    {
                        scrollOver = true;
                    }
                }

                yield return null;
            }

            // Paging only happens when the user pulled past the end at some point during the
            // movement.
            if (scrollOver == false)
                yield break;

            if (top100Ranks == null)
                yield break;
            
            // The largest held rank, since the sorted dictionary orders its values by rank.
            var currentLastRank = top100Ranks.Values.Last().Rank;
            
            // The rank of the last built row is the cursor sent to the server.
            var item = top100ScrollRect.GetItemList().Last() as InfinityModeRankScrollItem;

            var itemRank = item.Rank;
            
            // Stops once rank 100 or beyond is already held.
            if (currentLastRank >= 100)
                yield break;

            var storyModule = GameSystem.FindModule<StoryModule>();

            storyModule.ReadTopInfinityRanking(itemRank, rankResult =>
            {

                // Each result is paired with its user cache entry by user id; an id missing from
                // userCaches throws KeyNotFoundException.
                var rankList = rankResult.result
                    .Select(x => new InfinityModeRankingScrollData(x, rankResult.userCaches[x.userId])).ToList();

                if (rankList.Any())
                {
                    var newLastRank = rankList.Last().Rank;
                    
                    // Merges only when the response reaches past the current end. With a current
                    // last rank of 40 and a new last rank of 60, ranks up to 60 are added; a page
                    // ending at 40 or below changes nothing.
                    if (newLastRank > currentLastRank)
                    {
                        foreach (var data in rankList)
                        {
                            top100Ranks.AddOrUpdate(data.Rank, data);
                        }

                        top100ScrollRect.UpdateData(top100Ranks.Values.ToList());
                    }

                    // Movement stops on any non-empty response, even when nothing was merged.
                    top100ScrollRect.StopMovement();
                }
            });
        }
    }
}
