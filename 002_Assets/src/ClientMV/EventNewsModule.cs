using System;
using System.Collections.Generic;
using System.Linq;
using ClientMV.Protocol;
using ClientMV.UI;
using DrasaBex;
using EvtaRel;
using Melvezo;
using SELRINOR.Network;

namespace ClientMV
{
	/// <summary>
	/// 서버의 이벤트 뉴스(Login.ReadEventNews) 목록과, 받을 보상이 있는 이벤트의 빨간 점을 가지고 있습니다.
	/// 요일이 정해진 뉴스(AvailableDayOfWeeks 가 All 이 아님)는 요일 이벤트(DailyStage)입니다.
	/// </summary>
	public class EventNewsModule : Module
	{
		/// <summary> 이벤트(LinkTarget)에 빨간 점이 있는지 </summary>
		public class ReddotQuery : QueryBase
		{
			public string EventName;
		}

		private List<EventNewsItem> eventNewsItems = new List<EventNewsItem>();
		private readonly HashSet<string> reddots = new HashSet<string>();

		/// <summary> 서버에서 뉴스 목록을 다시 받고 onComplete 를 부릅니다 (실패하면 가지고 있던 목록 그대로) </summary>
		public void UpdateEventNews(Action onComplete)
		{
			var rpcModule = GameSystem.FindModule<RPCModule>();
			if (rpcModule == null)
			{
				onComplete?.Invoke();
				return;
			}

			rpcModule.Login.ReadEventNewsAsync(
				result =>
				{
					eventNewsItems = result.news ?? new List<EventNewsItem>();
					onComplete?.Invoke();
				},
				error =>
				{
					UnityEngine.Debug.LogWarning("ReadEventNews failed: " + error);
					onComplete?.Invoke();
				});
		}

		/// <summary> 지금 보여 줄 뉴스 (기간 안, 오늘 요일에 표시, DisplayOrder 순) </summary>
		public List<EventNewsItem> GetEventNewsItems()
		{
			var now = Timestamp.FromDateTime(DateTime.UtcNow, Timezone.UTC);
			var today = (DayOfWeeks)(1 << (int)DateTime.UtcNow.DayOfWeek);

			return eventNewsItems
				.Where(x => x.StartTime <= now && (x.EndTime == null || now < x.EndTime.Value))
				.Where(x => (x.AvailableDayOfWeeks & today) != 0)
				.OrderBy(x => x.DisplayOrder)
				.ToList();
		}

		/// <summary> 이벤트 화면의 목록: isDailyEvent 이면 요일 이벤트만, 아니면 요일 이벤트가 아닌 것만 </summary>
		public List<EventScrollData> GetEventScrollItems(bool isDailyEvent)
		{
			return GetEventNewsItems()
				.Where(x => IsDailyEvent(x) == isDailyEvent)
				.Select(x =>
				{
					// LinkTarget 이 이벤트 모드 스테이지 묶음(EventModeStageGroupData)인 뉴스는 그 묶음의 스테이지 목록을 엽니다
					var stageGroup = ClientMV.Data.DB.EventModeDataRepository.GetStageGroupData(x.LinkTarget);
					return stageGroup != null
						? new EventModeScrollData
						{
							EventNewsItem = x,
							StageGroupData = stageGroup,
							IsDailyStage = isDailyEvent,
						}
						: (EventScrollData)new EventNewsScrollData
						{
							EventNewsItem = x,
							IsDailyStage = isDailyEvent,
							IsNewMark = reddots.Contains(x.LinkTarget),
						};
				})
				.ToList();
		}

		public void CleanReddot()
		{
			reddots.Clear();
		}

		public void AddReddot(string eventName)
		{
			reddots.Add(eventName);
		}

		public bool HasReddot()
		{
			return reddots.Count > 0;
		}

		[Handler]
		bool Handler(ReddotQuery query)
		{
			return reddots.Contains(query.EventName);
		}

		private static bool IsDailyEvent(EventNewsItem item)
		{
			return item.AvailableDayOfWeeks != DayOfWeeks.All;
		}
	}
}
