/*
 * Runs a blitz ranking popup with three tabs: the player's own rank area, the top 100, and the
 * tier rewards. Initialize stores the lists, keys the top-100 entries by rank in a sorted
 * dictionary, finds the player's own entry, writes the time left and picks the starting tab before
 * opening. Each tab fills its scroll list the first time it is shown, and later visits only scroll
 * it. When a drag on the top-100 list ends past the bottom, AddTop100List asks BlitzArenaModule
 * for more entries and merges them into the same dictionary, stopping once rank 100 is reached.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Melvezo;
using ClientMV.Data;
using ClientMV.Localization;
using ClientMV.Protocol;
using ClientMV.UI.StateSelector;
using ClientMV.UI.Tab;
using DrasaBex;
using UnityEngine;
using UnityEngine.UI;
using EvtaRel;
using ClientMV.Sound;
using System;

namespace ClientMV.UI.RankingArena
{
	using static ClientMV.Data.DB;
	public class BlitzRankPopup : BasePopup
	{
		/// <summary>
		/// The values match the tab indexes that TabUI uses.
		/// </summary>
		public enum Tab
		{
			MyRank = 0,
			Top100 = 1,
			Reward = 2,
		}

		[SceneObject("./")]
		CanvasGroup canvasGroup;

		[SceneObject("./Background")]
		BackgroundTrigger bgTrigger;

		[SceneObject("./TabUI")]
		TabUI tabUI;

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

		List<ArenaScrollData> myRankList;
		/// <summary>
		/// Sorted by rank, so Values lists entries in ascending rank and Last() gives the
		/// lowest-placed entry loaded so far.
		/// </summary>
		SortedDictionary<int, ArenaScrollData> top100Ranks;
		/// <summary>
		/// Holds the running paging coroutine, so a new drag can cancel it before starting another.
		/// </summary>
		Chore AddTop100ListChore;
		String myTierName;
		/// <summary>
		/// Index of the player's own entry in myRankList, or 0 if none is found; the MyRank tab
		/// centres on it.
		/// </summary>
		int myRankStartIndex;
		protected override void Awake()
		{
			base.Awake();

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

			top100ScrollRect.OnDragEnd = () =>
			{
				if (AddTop100ListChore != null)
					AddTop100ListChore.Cancel();

				AddTop100ListChore = Melvezo.Chore.Execute(AddTop100List);
			};

			tabUI.onValueChange.AddListener(OnChangeTab);
			tabUI.ResetIndex();

		}

		public void Initialize(Timestamp? endTime, List<ArenaScrollData> myRankList, List<ArenaScrollData> top100RankList)
		{
			// Kept invisible while the tabs and texts are set up, and made visible only after
			// Open.
			canvasGroup.alpha = 0;
			this.myRankList = myRankList;
			// Entries are keyed by Rank, so two entries with the same rank make ToDictionary
			// throw.
			var top100RanksDictionary = top100RankList.ToDictionary(x => x.Rank, x => x);
			top100Ranks = new SortedDictionary<int, ArenaScrollData>(top100RanksDictionary);
			myRankStartIndex = myRankList.FindIndex((ArenaScrollData data) => data.IsMyRank);

			if (myRankStartIndex != -1)
			{
				this.myTierName = myRankList[myRankStartIndex].TierName;
			}
			else
			{
				// If the player has no entry, myTierName keeps its previous value and no reward
				// row may be flagged.
				myRankStartIndex = 0;
			}

			if (endTime.HasValue)
			{
				StringBuilder timeTextSb = new StringBuilder();
				timeTextSb.Append(LocalizationDataRepository.TranslateText("Text/ShopScene/Root/ShopCanvas/ShopUI/TitleGroup/RemainTimeGroup/Text_RemainTime/Text_RemainTimeTitle/13851EF7"));
				timeTextSb.Append(" :");
				var createTime = (endTime.Value.ToDateTime(Timezone.UTC) - DateTime.UtcNow);
				int itemCount = 0;

				// With 2 days, 5 hours and 30 minutes left, days and hours are shown and minutes
				// are dropped because itemCount reaches 2; with 3 hours and 15 minutes, both parts
				// are shown.
				if (createTime.Days > 0)
				{
					itemCount = itemCount + 1;
					timeTextSb.Append(" ");
					timeTextSb.Append(string.Format(LocalizationDataRepository.TranslateText("Text/Time/Days"), createTime.Days));
				}
				if (createTime.Hours > 0)
				{
					itemCount = itemCount + 1;
					timeTextSb.Append(" ");
					timeTextSb.Append(string.Format(LocalizationDataRepository.TranslateText("Text/Time/Hours"), createTime.Hours));
				}
				if (itemCount < 2 && createTime.Minutes > 0)
				{
					timeTextSb.Append(" ");
					timeTextSb.Append(string.Format(LocalizationDataRepository.TranslateText("Text/Time/Miniutes"), createTime.Minutes));
				}

				remainTimeText1.text = timeTextSb.ToString();
				remainTimeText2.text = timeTextSb.ToString();
				remainTimeText3.text = timeTextSb.ToString();
			}
			else
			{
				remainTimeText1.SetActive(false);
				remainTimeText2.SetActive(false);
				remainTimeText3.SetActive(false);
			}
			// Opens on Top100 (index 1) when there are any entries, otherwise on Reward (index 2).
			tabUI.SetIndex((top100RankList.Count <= 0) ? 2 : 1, animated: true);
			tabUI.SetInteractable((int)Tab.Top100, top100RankList.Count > 0);

			var module = GameSystem.FindModule<BlitzArenaModule>();
			// The MyRank tab appears only in a competition arena, and is enabled only if the
			// player's list has entries.
			if (module.IsCompetitionArena())
			{
				tabUI.SetInteractable((int)Tab.MyRank, myRankList.Count > 0);
			}
			else
			{
				tabUI.SetActive((int)Tab.MyRank, false);
			}
			
			Open();
			canvasGroup.alpha = 1;
		}

		void OnChangeTab(int index)
		{
			myRankScrollRect.SetActive(index == (int)Tab.MyRank);
			top100ScrollRect.SetActive(index == (int)Tab.Top100);
			rewardScrollRect.SetActive(index == (int)Tab.Reward);

			switch ((Tab)index)
			{
				case Tab.MyRank:
					// Filled only on the first visit; every visit centres the player's own entry
					// over 0.5 seconds.
					if (myRankScrollRect.GetDataList().Count == 0)
					{
						myRankScrollRect.SetData(myRankList);
					}
					myRankScrollRect.MoveToItem(myRankStartIndex, MVScrollRect.SnapPosition.Center, 0.5f);
					break;

				case Tab.Top100:
					if (top100ScrollRect.GetDataList().Count == 0)
					{
						top100ScrollRect.SetData(top100Ranks.Values.ToList());
					}
					else
					{
						top100ScrollRect.MoveToFront(0.5f);
					}
					break;

				case Tab.Reward:
					if (rewardScrollRect.GetDataList().Count == 0)
					{
						var rewardDataList = new List<RankingArenaRewardData>();
						var blizeTierList = BlitzArenaDataRepository.GetAllValues();
						// Each tier becomes one reward row, flagged if its name matches the
						// player's tier, and the list is then reversed.
						foreach (var arenaTier in blizeTierList)
						{
							rewardDataList.Add(new RankingArenaRewardData(arenaTier, arenaTier.Name == myTierName));
						}
						rewardDataList.Reverse();
						rewardScrollRect.SetData(rewardDataList);
					}
					else
						rewardScrollRect.MoveToFront(0.5f);
					break;

				default:
					break;
			}


		}

		IEnumerator AddTop100List()
		{
			bool scrollOver = false;
			// Polls once per frame while the list is still moving and records whether the view
			// went more than 70 units past the bottom of the content. For example, a scroll of
			// 1300 with a viewport of 800 and content of 2000 gives 2100, which exceeds 2070.
			while (top100ScrollRect.velocity != Vector2.zero)
			{
				var ScrollLocation = top100ScrollRect.content.anchoredPosition;
				if (ScrollLocation.y + top100ScrollRect.viewport.rect.height > top100ScrollRect.content.sizeDelta.y + 70)
					scrollOver = true;

				yield return null;
			}

			if (!scrollOver)
				yield break;

			var currentLastRank = top100Ranks.Values.Last().Rank;
			var item = top100ScrollRect.GetItemList().Last() as RankingArenaRankScrollItem;
			var itemRank = item.Rank;

			// The top 100 is already complete once the last loaded rank reaches 100.
			if (currentLastRank >= 100)
				yield break;

			var module = GameSystem.FindModule<BlitzArenaModule>();
			// The request starts from the rank of the last visible item in the scroll list.
			module.ReadTopRanking(itemRank, (rankResult) =>
			{
				var rankDataList = rankResult.result
					.Select(x => ArenaScrollData.CreateBlitzScrollData(x, rankResult.userCaches[x.userId]))
					.ToList();

				if (rankDataList.Any())
				{
					var newRank = rankDataList.Last().Rank;
					// Entries merge only if the reply reaches below the current last rank;
					// AddOrUpdate keeps one entry per rank.
					if (newRank > currentLastRank)
					{
						foreach (var rankData in rankDataList)
						{
							top100Ranks.AddOrUpdate(rankData.Rank, rankData);
						}
						top100ScrollRect.UpdateData(top100Ranks.Values.ToList());
					}
					// Scrolling stops whenever the reply holds any entries, whether or not they
					// were merged.
					top100ScrollRect.StopMovement();
				}
			});
		}
	}
}
