/*
 * Shows the ranking arena's top-rank panel with a Top100 tab and a Reward tab. It stays hidden
 * until a Show message supplies the end time, the first top ranks and the reward rows. Show
 * registers a back entry with UIHistoryModule, sets the remaining-time label and selects a tab.
 * Each tab switch runs as a chore that waits until the panel is displaying before it fills the
 * list once. Scrolling past the end of the top list sends a RequestTop100List carrying the last
 * loaded rank, and the reply handler merges the returned ranks into top100Ranks by rank.
 */
using ClientMV.Sound;
using ClientMV.UI.Tab;
using Melvezo;
using DrasaBex;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI.RankingArena
{
	public class RankingArenaInfoUI : MVUIPartBehaviour
	{
		#region Message Classes

		public class Show : MessageBase
		{
			public Timestamp? EndTime;
			public List<ArenaScrollData> Top100RankList;
			public List<RankingArenaRewardData> RewardDataList;
		}

		#endregion

		#region Inner Classes

		/// <summary>
		/// Values are TabUI indexes, with Top100 at 0.
		/// </summary>
		public enum Tab
		{
			Top100,
			Reward,
		}

		#endregion

		#region SceneObjects

		[SceneObject("./BG_Timer")]
		GameObject bgTimer;
		[SceneObject("./Text_Timer")]
		Text remainTimeText;

		[SceneObject("./TabMenuGorup")]
		TabUI tabUI = default;
		[SceneObject("./Top100ScrollRect")]
		MVScrollRect top100ScrollRect;
		[SceneObject("./RewardScrollRect")]
		MVScrollRect rewardScrollRect;

		#endregion

		/// <summary>
		/// Keyed by rank, so Values stay in ascending rank order and repeated ranks overwrite
		/// earlier entries.
		/// </summary>
		SortedDictionary<int, ArenaScrollData> top100Ranks;
		List<RankingArenaRewardData> rewardDataList;

		Chore changeTabChore;
		Chore AddTop100ListChore;

		#region MonoBehaviour

		protected override void Awake()
		{
			base.Awake();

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
				// The chore handle is kept so that OnDestroy can cancel a pending switch.
				changeTabChore = Chore.Execute(OnChangeTab(index));
			});

			tabUI.ResetIndex();

			// Hidden until a Show message arrives.
			gameObject.SetActive(false);
		}

		/// <summary>
		/// Cancels any running chores so that none of them touches the scroll rects after
		/// destruction.
		/// </summary>
		protected override void OnDestroy()
		{
			base.OnDestroy();

			if (AddTop100ListChore != null)
			{
				AddTop100ListChore.Cancel();
			}

			if (changeTabChore != null)
			{
				changeTabChore.Cancel();
			}
		}

		#endregion

		#region Message Handler

		[Melvezo.Handler]
		void Handler(Show msg)
		{
			gameObject.SetActive(true);

			top100Ranks = new SortedDictionary<int, ArenaScrollData>(msg.Top100RankList.ToDictionary(x => x.Rank, x => x));
			rewardDataList = msg.RewardDataList;
			// List.Reverse works in place, so the list held by the message is reordered as well.
			rewardDataList.Reverse();

			// The back action hides the panel and asks the history to refresh.
			new UIHistoryModule.PushHistory
			{
				Name = "RankingArenaTopRank",
				NameKey = "Text/RankStanby/TopRankButton",
				OnBack = () =>
				{
					gameObject.SetActive(false);
					new UIHistoryModule.CallUpdateHistory().Dispatch();
				}

			}.Dispatch();

			if (msg.EndTime.HasValue)
			{
				var remainTime = msg.EndTime.Value.ToDateTime(Timezone.UTC) - DateTime.UtcNow;
				// With days left it shows days and hours; otherwise it shows hours and minutes.
				// For example, 1 day 4 hours 20 minutes shows 1 and 4, while 4 hours 20 minutes
				// shows 4 and 20.
				if (remainTime.Days > 0)
				{
					remainTimeText.SetTextTranslator("Text/RemainTime/DaysAndHours", remainTime.Days, remainTime.Hours);
				}
				else
				{
					remainTimeText.SetTextTranslator("Text/RemainTime/HoursAndMinutes", remainTime.Hours, remainTime.Minutes);
				}
			}
			else
			{
				remainTimeText.SetActive(false);
				bgTimer.SetActive(false);
			}

			// Opens on Reward and disables the Top100 tab when there are no top ranks.
			tabUI.SetIndex(msg.Top100RankList.Count <= 0 ? (int)Tab.Reward : (int)Tab.Top100, true);
			tabUI.SetInteractable((int)Tab.Top100, msg.Top100RankList.Count > 0);
		}

		#endregion

		#region Reply Handler

		[Melvezo.ReplyHandler]
		void Handler(RankingArenaUI.RequestTop100List msg)
		{
			var list = msg.Top100List;
			// An empty reply leaves both the list and its scrolling unchanged.
			if (!list.Any())
			{
				return;
			}

			foreach (var item in list)
			{
				top100Ranks.AddOrUpdate(item.Rank, item);
			}

			top100ScrollRect.UpdateData(top100Ranks.Values.ToList());
			top100ScrollRect.StopMovement();
		}
		#endregion

		#region Private

		IEnumerator OnChangeTab(int index)
		{
			top100ScrollRect.SetActive(index == (int)Tab.Top100);
			rewardScrollRect.SetActive(index == (int)Tab.Reward);

			// Waits one frame and then until the UI is displaying before it touches the list
			// contents.
			yield return null;
			yield return WaitFor.OnDisplaying();

			switch ((Tab)index)
			{
				case Tab.Top100:
					if (top100ScrollRect.GetDataList().Count == 0)
					{
						top100ScrollRect.SetData(top100Ranks.Values.ToList());
					}
					else
					{
						top100ScrollRect.MoveToFront();
					}
					break;
				case Tab.Reward:
					if (rewardScrollRect.GetDataList().Count == 0)
					{
						rewardScrollRect.SetData(rewardDataList);
					}
					else
					{
						rewardScrollRect.MoveToFront();
					}
					break;
			}
		}

		/// <summary>
		/// Waits for the scroll to stop and notes whether the viewport bottom passed the content
		/// end in any frame. If it did, it requests the ranks after the last loaded one, as long as
		/// that rank is below 100.
		/// </summary>
		IEnumerator AddTop100List()
		{
			bool scrollOver = false;
			while (top100ScrollRect.velocity != Vector2.zero)
			{
				Vector2 a = top100ScrollRect.content.anchoredPosition;
				if (a.y + top100ScrollRect.viewport.rect.height > top100ScrollRect.content.sizeDelta.y)
					scrollOver = true;

				yield return null;
			}
			if (!scrollOver) yield break;

			int currentLastRank = top100Ranks.Values.Last().Rank;
			if (currentLastRank >= 100) yield break;

			RankingArenaUI.RequestTop100List request = new RankingArenaUI.RequestTop100List();
			// The reply arrives in the RequestTop100List reply handler above.
			request.LastRank = currentLastRank;
			request.Request(this);
		}

		#endregion
	}
}
