/*
 * Shows a three-tab ranking popup for the lab arena. The caller passes the end time, the ranks
 * around the player and a first page of top ranks to Initialize, which writes one remaining-time
 * string to every tab, chooses the starting tab and opens the popup. OnChangeTab fills each tab's
 * scroll list on its first visit and only re-scrolls it afterwards. After a drag on the top list
 * ends, a chore waits for the scroll to settle. If the view was pulled past the end, it asks
 * LabArenaModule.ReadTopRanking for ranks after the last item and merges the reply into
 * top100Ranks by rank.
 */
using Melvezo;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DrasaBex;
using static ClientMV.Data.DB;
using ClientMV.UI.Tab;
using ClientMV.Protocol;
using UnityEngine;
using UnityEngine.UI;
using ClientMV.Sound;

namespace ClientMV.UI.RankingArena
{
    public class LabArenaRankPopup : BasePopup
    {
        /// <summary>
        /// Values are used as TabUI indexes, so their order must follow the tab buttons.
        /// </summary>
        public enum Tab
        {
            MyRank = 0,
            Top100,
            Reward,
        }

        [SceneObject("./")]
        CanvasGroup canvasGroup;
        [SceneObject("./Background")]
        BackgroundTrigger bgTrigger;
        [SceneObject("./TabUI")]
        TabUI tabUI = default;
        [SceneObject("./MyRankScrollRect/Text_Timer")]
        Text remainTimeText1;
        [SceneObject("./Top100ScrollRect/Text_Timer")]
        Text remainTimeText2;
        [SceneObject("./RewardScrollRect/Text_Timer")]
        Text remainTimeText3;
        [SceneObject("./MyRankScrollRect")]
        MVScrollRect myRankScrollRect;
        [SceneObject("./Top100ScrollRect")]
        MVScrollRect top100ScrollRect;
        [SceneObject("./RewardScrollRect")]
        MVScrollRect rewardScrollRect;
        [SceneObject("./Button_Ok")]
        Button closeButton;

        /// <summary>
        /// Ranks around the player. The IsMyRank entry sets the centring position and the reward
        /// tier to highlight.
        /// </summary>
        List<ArenaScrollData> myRankList;
        /// <summary>
        /// Keyed by rank, so Values are in ascending rank order and a rank fetched again overwrites
        /// its earlier entry.
        /// </summary>
        SortedDictionary<int, ArenaScrollData> top100Ranks;
        /// <summary>
        /// Kept so that ending another drag can cancel the check still running.
        /// </summary>
        Chore AddTop100ListChore;

        /// <summary>
        /// Tier of the player's own row; left unchanged when no row is marked IsMyRank.
        /// </summary>
        string myTierName;
        /// <summary>
        /// Row index to centre the MyRank tab on; 0 when the player has no row.
        /// </summary>
        int myRankStartIndex = 0;

        protected override void Awake()
        {
            base.Awake();
            // The background and the OK button both play the click sound and close the popup.
            bgTrigger.AddListener(() =>
            {
                SoundModule.PlayUISound(UISound.Click, closeButton.gameObject);
                Close();
            });
            closeButton.onClick.AddListener(() =>
            {
                SoundModule.PlayUISound(UISound.Click, closeButton.gameObject);
                Close();
            });

            // Cancelling the previous chore first keeps a single load check running per drag.
            top100ScrollRect.OnDragEnd = () =>
            {
                if (AddTop100ListChore != null)
                {
                    AddTop100ListChore.Cancel();
                }
                AddTop100ListChore = Chore.Execute(AddTop100List);
                
            };

            tabUI.onValueChange.AddListener(OnChangeTab);
            tabUI.ResetIndex();
        }

        public void Initialize(Timestamp? endTime, List<ArenaScrollData> myRankList, List<ArenaScrollData> top100RankList)
        {
            // Kept invisible during setup and shown only after Open has run.
            canvasGroup.alpha = 0f;

            this.myRankList = myRankList;
            // ToDictionary throws if two entries share a rank.
            top100Ranks = new SortedDictionary<int, ArenaScrollData>(top100RankList.ToDictionary(x => x.Rank, x => x));
            // -1 means the player has no row; the popup then starts the MyRank list at index 0.
            myRankStartIndex = myRankList.FindIndex(data => data.IsMyRank);
            if (myRankStartIndex != -1)
            {
                myTierName = myRankList[myRankStartIndex].TierName;
            }
            else
            {
                myRankStartIndex = 0;
            }

            if (endTime != null)
            {
                var sb = new StringBuilder();
                sb.Append(LocalizationDataRepository.TranslateText("Text/ShopScene/Root/ShopCanvas/ShopUI/TitleGroup/RemainTimeGroup/Text_RemainTime/Text_RemainTimeTitle/13851EF7"));
                sb.Append(" :");

                // Counts the units already written, so minutes are skipped once both days and
                // hours appear. For example, 1 day 2 hours 40 minutes shows days and hours, while
                // 0 days 0 hours 40 minutes shows only minutes. With nothing positive left, only
                // the title and " :" are shown.
                int option = 0;
                var remainTime = endTime.Value.ToDateTime(Timezone.UTC) - DateTime.UtcNow;
                if (remainTime.Days > 0)
                {
                    ++option;
                    sb.Append(" ");
                    sb.Append(string.Format(LocalizationDataRepository.TranslateText("Text/Time/Days"), remainTime.Days));
                }
                if (remainTime.Hours > 0)
                {
                    ++option;
                    sb.Append(" ");
                    sb.Append(string.Format(LocalizationDataRepository.TranslateText("Text/Time/Hours"), remainTime.Hours));
                }
                if (remainTime.Minutes > 0 && option < 2)
                {
                    sb.Append(" ");
                    sb.Append(string.Format(LocalizationDataRepository.TranslateText("Text/Time/Miniutes"), remainTime.Minutes));
                }

                // The three tabs each have their own timer label carrying the same text.
                remainTimeText1.text = sb.ToString();
                remainTimeText2.text = sb.ToString();
                remainTimeText3.text = sb.ToString();
            }
            else
            {
                // With no end time, every timer label is hidden.
                remainTimeText1.SetActive(false);
                remainTimeText2.SetActive(false);
                remainTimeText3.SetActive(false);
            }

            // Starts on Top100 unless it is empty, in which case it starts on Reward. Tabs without
            // data cannot be selected.
            tabUI.SetIndex(top100RankList.Count <= 0 ? (int)Tab.Reward : (int)Tab.Top100, true);
            tabUI.SetInteractable((int)Tab.MyRank, myRankList.Count > 0);
            tabUI.SetInteractable((int)Tab.Top100, top100RankList.Count > 0);
            Open();
            canvasGroup.alpha = 1f;
        }

        /// <summary>
        /// Shows only the chosen tab's scroll rect and sets its data once; later visits reposition
        /// it without rebuilding.
        /// </summary>
        void OnChangeTab(int index)
        {
            myRankScrollRect.SetActive(index == (int)Tab.MyRank);
            top100ScrollRect.SetActive(index == (int)Tab.Top100);
            rewardScrollRect.SetActive(index == (int)Tab.Reward);

            switch ((Tab)index)
            {
                case Tab.MyRank:
                    if (myRankScrollRect.GetDataList().Count == 0)
                    {
                        myRankScrollRect.SetData(myRankList);
                    }
                    // Recentres on the player's row on every visit, not just the first.
                    myRankScrollRect.MoveToItem(myRankStartIndex, MVScrollRect.SnapPosition.Center, ignoreSnap: true);
                    break;
                case Tab.Top100:
                    if (top100ScrollRect.GetDataList().Count == 0)
                    {
                        top100ScrollRect.SetData(top100Ranks.Values.ToList());
                        
                    }
                    else
                    {
                        // Scrolls a list that is already filled back to its first entry and keeps
                        // any ranks loaded later.
                        top100ScrollRect.MoveToFront();
                    }
                    break;
                case Tab.Reward:
                    if (rewardScrollRect.GetDataList().Count == 0)
                    {
                        // One reward row per PVPMainRuleLaboratory entry; the row whose Name
                        // equals the player's tier is flagged.
                        var rewardList = new List<RankingArenaRewardData>();
                        var rewardDataList = PVPMainRuleLaboratoryDataRepository.GetAllValues();
                        foreach (var pvpMainData in rewardDataList)
                        {
                            rewardList.Add(new RankingArenaRewardData(pvpMainData, pvpMainData.Name == myTierName));
                        }
                        // Shown in the reverse of the repository's order.
                        rewardList.Reverse();
                        rewardScrollRect.SetData(rewardList);
                    }
                    else
                    {
                        rewardScrollRect.MoveToFront();
                    }
                    break;
            }
        }

        /// <summary>
        /// Coroutine run after a top-list drag ends. It polls every frame until the velocity is
        /// zero and records whether the view's bottom passed the content end by more than 70 units.
        /// If it did, and the lowest loaded rank is below 100, it fetches the next ranks.
        /// </summary>
        IEnumerator AddTop100List()
        {
            bool scrollOver = false;
            while (top100ScrollRect.velocity != Vector2.zero)
            {
                Vector2 a = top100ScrollRect.content.anchoredPosition;
                // For a content height of 1000 and a viewport of 400, a y of 671 or more gives a
                // reach above 1070 and sets scrollOver.
                if (a.y + top100ScrollRect.viewport.rect.height > top100ScrollRect.content.sizeDelta.y + 70f)
                    scrollOver = true;

                yield return null;
            }
            if (!scrollOver) yield break;

            // Values are sorted ascending, so Last gives the deepest rank already held.
            var currentLastRank = top100Ranks.Values.Last().Rank;
            // The last scroll item's Rank is passed to ReadTopRanking as the point to continue
            // from.
            var item = top100ScrollRect.GetItemList().Last() as RankingArenaRankScrollItem;
            var itemRank = item.Rank;
            // Nothing more is fetched once rank 100 or beyond is loaded.
            if (currentLastRank >= 100) yield break;

            LabArenaModule labArenaModule = GameSystem.FindModule<LabArenaModule>();
            labArenaModule.ReadTopRanking(itemRank, (rankResult) => {

                // Builds a display row for each result by looking up its user cache by userId.
                var rankList = rankResult.result.Select(x => ArenaScrollData.CreateLabArenaScrollData(x, rankResult.userCaches[x.userId])).ToList();
                if (rankList.Any())
                {
                    var lastRank = rankList.Last().Rank;
                    // Ranks are merged only when the reply goes deeper than the current last rank;
                    // otherwise the list is left as it is.
                    if (lastRank > currentLastRank)
                    {
                        foreach (var rankData in rankList)
                        {
                            top100Ranks.AddOrUpdate(rankData.Rank, rankData);
                        }
                        top100ScrollRect.UpdateData(top100Ranks.Values.ToList());
                    }
                    // Stops leftover scroll motion whenever the reply is non-empty.
                    top100ScrollRect.StopMovement();
                }
            });
        }
    }
}
