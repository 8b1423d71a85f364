/*
 * Runs the ranking arena screen with three tabs: ranks around the player, the top 100 and tier
 * rewards. An Initialize message fills the header and caches the lists. Each list is handed to its
 * scroll rect only the first time its tab is shown. Dragging the top-100 list past its end
 * requests more entries after the last rank held, and the reply is merged by rank before the list
 * is refreshed. A chore counts down to the season end once per second.
 */
using ClientMV.Data;
using ClientMV.Localization;
using ClientMV.UI.StateSelector;
using ClientMV.UI.Tab;
using EvtaRel;
using EvtaRel.Data;
using ClientMV.Protocol;
using Melvezo;
using DrasaBex;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using CompetitiveArenaData = ClientMV.Data.CompetitiveArenaData;

namespace ClientMV.UI.RankingArena
{
	public class RankingArenaUI : MVUIPartBehaviour
	{
		public class Initialize : MessageBase
		{
			public int MyScore;
			public int MyRank;
			public CompetitiveArenaData MyTierData;
			public Timestamp EndTime;
			public List<ArenaScrollData> MyRankList;
			public List<ArenaScrollData> Top100RankList;
			public List<RankingArenaRewardData> RewardDataList;
		}

		/// <summary>
		/// LastRank is the highest rank already held. The reply fills Top100List with the next
		/// entries.
		/// </summary>
		public class RequestTop100List : RequestBase
		{
			public int LastRank;
			[Reply]
			public List<ArenaScrollData> Top100List;
		}

		/// <summary>
		/// The tab values match the tabUI indices used in OnChangeTab and in the SetIndex and
		/// SetInteractable calls, where 2 is Reward.
		/// </summary>
		public enum Tab
		{
			MyRank,
			Top100,
			Reward
		}

		[SceneObject("./TabUI")] private TabUI tabUI;

		[SceneObject("./MyRankScrollRect")] private MVScrollRect myRankScrollRect;
		[SceneObject("./Top100ScrollRect")] private MVScrollRect top100ScrollRect;
		[SceneObject("./RewardScrollRect")] private MVScrollRect rewardScrollRect;

		[SceneObject("./Text_RemainTime")] private Text remainTimeText;

		[SceneObject("./Text_RankNumber")] private Text rankText;

		[SceneObject("./TierIcon")] private StateSelector_V3 tierSelector;

		[SceneObject("./Text_Tier")] private Text tierText;

		[SceneObject("./Text_Score")] private Text scoreText;
		[SceneObject("./Text_RankTitle")] private GameObject recordGroup;

		[SceneObject("./Text_NoRecode")] private GameObject noRecord;

		private string myTierName;

		/// <summary>
		/// This is the index of the player's own row within myRankList, or 0 if there is none, and
		/// it is used to center the list.
		/// </summary>
		private int myRankStartIndex;

		private List<ArenaScrollData> myRankList;

		/// <summary>
		/// Ranks are the keys, so merged pages stay in rank order and an entry with a repeated rank
		/// replaces the earlier one.
		/// </summary>
		private SortedDictionary<int, ArenaScrollData> top100Ranks;

		private List<RankingArenaRewardData> rewardDataList;

		private DateTime resetTime;

		private Chore remainTimeChore;
		private Chore changeTabChore;
		private Chore AddTop100ListChore;

		protected override void Awake()
		{
			base.Awake();

			// Each drag end cancels any pending bottom check and starts a new one.
			top100ScrollRect.OnDragEnd = () =>
			{
				if (AddTop100ListChore != null)
				{
					AddTop100ListChore.Cancel();
				}

				AddTop100ListChore = Chore.Execute(AddTop100List);
			};

			tabUI.onValueChange.AddListener(index =>
			{
				changeTabChore = Chore.Execute(OnChangeTab(index));
			});

			tabUI.ResetIndex();

			// The screen stays hidden until the Initialize handler activates it.
			gameObject.SetActive(false);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			if (remainTimeChore != null)
			{
				remainTimeChore.Cancel();
			}

			if(AddTop100ListChore != null)
			{
				AddTop100ListChore.Cancel();
			}

			if(changeTabChore != null)
			{
				changeTabChore.Cancel();
			}
		}

		[Handler]
		private void Handler(Initialize msg)
		{
			gameObject.SetActive(true);

			myRankList = msg.MyRankList;

			// Ranks in the initial list must be unique, because ToDictionary needs distinct keys.
			top100Ranks = new SortedDictionary<int, ArenaScrollData>(msg.Top100RankList.ToDictionary(x => x.Rank, x => x));
			rewardDataList = msg.RewardDataList;
			// Reversing in place changes the message's own list, and the rewards are shown in the
			// reverse of the order received.
			rewardDataList.Reverse();

			if (msg.MyTierData != null)
			{
				// FindIndex returns -1 when the player has no row, and Max turns that into 0.
				myRankStartIndex = Mathf.Max(0, msg.MyRankList.FindIndex(data => data.IsMyRank));
				myTierName = msg.MyTierData.Name;
				rankText.text = msg.MyRank.ToString();
				tierSelector.Set(msg.MyTierData.Icon);
				tierText.text = msg.MyTierData.DisplayName;
				scoreText.text = msg.MyScore.ToString();

				recordGroup.SetActive(true);
				noRecord.SetActive(false);
			}
			else
			{
				recordGroup.SetActive(false);
				noRecord.SetActive(true);
			}

			resetTime = msg.EndTime.ToDateTime(Timezone.UTC);
			remainTimeChore = Chore.Execute(RemainTimeChore);

			// An empty my-rank list opens the Reward tab and disables tab 0. An empty top-100 list
			// disables tab 1.
			tabUI.SetIndex(msg.MyRankList.Count <= 0 ? 2 : 0, true);
			tabUI.SetInteractable(0, msg.MyRankList.Count > 0);
			tabUI.SetInteractable(1, msg.Top100RankList.Count > 0);
		}

		[ReplyHandler]
		private void Handler(RequestTop100List msg)
		{
			var addDatas = msg.Top100List;

			// An empty reply leaves the list unchanged, so no refresh happens.
			if(!addDatas.Any())
			{
				return;
			}

			foreach (var data in addDatas)
			{
				top100Ranks.AddOrUpdate(data.Rank, data);
			}

			top100ScrollRect.UpdateData(top100Ranks.Values.ToList());
			top100ScrollRect.StopMovement();
		}

		private IEnumerator OnChangeTab(int index)
		{
			myRankScrollRect.SetActive(index == (int)Tab.MyRank);
			top100ScrollRect.SetActive(index == (int)Tab.Top100);
			rewardScrollRect.SetActive(index == (int)Tab.Reward);

			// This waits a frame and then until the scroll rect is displayed, so the rects
			// activated above are ready before data is set or moved.
			yield return null;
			yield return WaitFor.OnDisplaying();

			switch ((Tab)index)
			{
				case Tab.MyRank:
					// Data is set only on the first visit. Later visits only scroll: back to the
					// player's row, or to the front for the other tabs.
					if (myRankScrollRect.GetDataList().Count == 0)
					{
						myRankScrollRect.SetData(myRankList);
					}

					myRankScrollRect.MoveToItem(myRankStartIndex, MVScrollRect.SnapPosition.Center, 0.5f, true);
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
						rewardScrollRect.SetData(rewardDataList);
					}
					else
					{
						rewardScrollRect.MoveToFront(0.5f);
					}

					break;
			}
		}

		private IEnumerator RemainTimeChore()
		{
			while (resetTime > DateTime.UtcNow)
			{
				var remains = resetTime - DateTime.UtcNow;
				// Flooring removes fractional seconds. TimeSpan prints as "d.hh:mm:ss" once days
				// are present, so 1 day, 2 hours, 3 minutes and 4 seconds shows "1:02:03:04".
				// Under a day it prints "02:03:04" unchanged.
				remains = TimeSpan.FromSeconds(Math.Floor(remains.TotalSeconds));
				remainTimeText.CheckDefaultFont().text = remains.ToString().Replace('.', ':');

				yield return WaitFor.Seconds(1f);
			}
		}

		IEnumerator AddTop100List()
		{
			bool reachedBottom = false;

			// This polls every frame while the list is moving and remembers whether the viewport
			// ever went past the end of the content.
			while (top100ScrollRect.velocity != Vector2.zero)
			{
				var contentBottom = top100ScrollRect.content.anchoredPosition;
				// With a content height of 1000, a viewport height of 400 and an anchored y of
				// 650, the sum is 1050, which is more than 1000, so the bottom counts as reached.
				if (contentBottom.y + top100ScrollRect.viewport.rect.height > top100ScrollRect.content.sizeDelta.y)
				{
					reachedBottom = true;
				}

				yield return null;
			}

			if (reachedBottom)
			{
				if (top100Ranks == null)
				{
					yield break;
				}

				// The last sorted value holds the highest rank. More entries are requested only
				// below rank 100.
				int lastRank = top100Ranks.Values.Last().Rank;
				if (lastRank < 100)
				{
					new RequestTop100List { LastRank = lastRank }.Request(this);
				}
			}
		}
	}
}
