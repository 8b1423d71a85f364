/*
 * Drives the event-mode list screen, or the daily-stage list when isDailyEvent is set. On
 * registration it pushes a UI history entry, refreshes the event news, loads progress and starts
 * downloading cover and decoration images into textures. InitUI waits until the shared
 * loadingCount drops to zero, then hides and reorders items and sends the list to the screen.
 * Handlers then open stage-group popups, stage start dialogs, quest popups and reward claims. Most
 * popups are built by an Action that runs once and is also stored in a history entry, so the same
 * popup can be rebuilt later.
 */
using Melvezo;
using static ClientMV.Presentation.SceneTransition;
using ClientMV.Data;
using ClientMV.DuelScene;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using SELRINOR.Network;
using ClientMV.Protocol;
using EvtaRel;
using System;
using ClientMV.UI.Modal;

namespace ClientMV.UI
{
	using static ClientMV.Data.DB;
	public class EventModeSceneModule : Module
	{
		/// <summary>
		/// Request to start a duel on a stage, optionally with an entrance ticket; the handler
		/// checks the stage group's period first.
		/// </summary>
		public class StartStage : MessageBase
		{
			public int StageId;
			public bool isUsingEntranceTicket;
		}

		/// <summary>
		/// Asks for a stage group's popup, and optionally one of its stages' start dialog, to be
		/// opened once the list exists.
		/// </summary>
		public class OpenEventStage : MessageBase
		{
			public readonly string StageGroupId;
			public readonly int? OpenPopupStageId;

			public OpenEventStage(string stageGroupId, int? openPopupStageId)
			{
				StageGroupId = stageGroupId;
				OpenPopupStageId = openPopupStageId;
			}
		}

		/// <summary> 
		///  완료 여부 체크
		/// </summary>
		public class GetComplete : QueryBase {
			/// <summary>
			/// The item whose completion the GetComplete handler reports through IsComplete.
			/// </summary>
			public EventScrollData EventScrollData;
		}

		private ServerDataModule serverDataModule;

		private EventNewsModule eventNewsModule;

		/// <summary>
		/// Set by InitUI to the same list object that is sent to the screen; stays null until then,
		/// and OpenEventStage does nothing while it is null.
		/// </summary>
		private List<IScrollItemData> scrollDataList;
		/// <summary>
		/// Number of image downloads still running: each loader increments it and decrements it
		/// when finished, and InitUI polls it before building the list.
		/// </summary>
		private int loadingCount = 0;

		/// <summary>
		/// Chooses the history entry name and which news items GetEventScrollItems returns.
		/// </summary>
		private bool isDailyEvent;

		public EventModeSceneModule(bool isDailyEvent)
		{
			this.isDailyEvent = isDailyEvent;
		}

		// 씬(EventModeScene, EventModeDailyScene)의 ModuleSetup 이 이름으로 등록할 때: 그 씬을 연 상태(SwitchToEventMode 의 IsDailyEvent)를 따릅니다
		public EventModeSceneModule() : this(GameSystem.FindModule<MVStateModule>().CurrentState == MVStateModule.State.EventModeDaily)
		{
		}

		public override void OnRegistered()
		{
			base.OnRegistered();

			serverDataModule = GameSystem.FindModule<ServerDataModule>();
			eventNewsModule = GameSystem.FindModule<EventNewsModule>();

			if (isDailyEvent)
			{
				// 히스토리 초기설정
				new UIHistoryModule.PushHistory
				{
					Name = "DailyStage",
					NameKey = "Text/UIHistory/UIHistoryData/Name/DailyStage"
				}.Dispatch();
			}
			else
			{
				// 히스토리 초기설정
				new UIHistoryModule.PushHistory
				{
					Name = "EventMode",
					NameKey = "Text/UIHistory/UIHistoryData/Name/EventMode"
				}.Dispatch();
			}

			/// UI 초기화
			Initialize();
		}

		/// <summary>
		/// Also called again from the period-expired dialogs, so confirming one re-fetches the news
		/// and rebuilds the whole list.
		/// </summary>
		private void Initialize()
		{
			// EventNewsModule에 뉴스목록을 최신화 요청
			eventNewsModule.UpdateEventNews(() =>
			{
				// 진행상황 DB 업데이트
				EventModeDataRepository.LoadProgress();

				List<EventScrollData> dataList = eventNewsModule.GetEventScrollItems(isDailyEvent);
				
				foreach (var item in dataList)
				{
					// 이벤트 배너 이미지
					Chore.Execute(LoadingWebCoverImage(item));
					// 이벤트 이미지
					Chore.Execute(LoadingWebDecoImage(item));
				}
				

				// Started after both loaders are queued for every item; InitUI itself waits on
				// loadingCount rather than on the coroutines.
				Chore.Execute(InitUI(dataList.SelectCastable<IScrollItemData>().ToList()));
			});
		}

		private IEnumerator LoadingWebCoverImage(EventScrollData data)
		{
			// Counted even when the URL is not absolute; the decrement at the end runs either way.
			loadingCount++;
			if (Uri.IsWellFormedUriString(data.EventNewsItem.ImageUrl, UriKind.Absolute))
			{
				var url = data.EventNewsItem.ImageUrl;
				var imageName = url.Substring(url.LastIndexOf("/") + 1);
				var localPath = Application.persistentDataPath + "/EventImageCache/" + imageName;

				PathEx.AssurePath(localPath);

				var getWait = new HttpModule.LoadRequest
				{
					WebPath = url,
					LocalCachePath = localPath,
					FallbackToCache = true
				};

				yield return WaitFor.Reply(getWait);

				// On a failed request or an undecodable image, CoverImageTexture is left
				// unchanged.
				if (getWait.Success && getWait.Data != null && eventNewsModule != null)
				{
					// Unity's LoadImage resizes the texture to the image, so the 0 by 0 size is
					// only a placeholder; HideAndDontSave keeps it out of scene saving and
					// automatic unloading.
					var texture = new Texture2D(0, 0, TextureFormat.ARGB32, false)
					{
						hideFlags = HideFlags.HideAndDontSave
					};

					if (texture.LoadImage(getWait.Data))
					{
						//EventModeData 관리 중인 곳에 캐싱
						data.CoverImageTexture = texture;
					}
				}
			}
			loadingCount--;
		}

		private IEnumerator LoadingWebDecoImage(EventScrollData data)
		{
			// Only news items whose LinkTarget has decoration data get a deco image; the others
			// return before touching loadingCount.
			if (!EventModeDataRepository.ContainsDecorationData(data.EventNewsItem.LinkTarget))
				yield break;

			loadingCount++;

			var decoData = EventModeDataRepository.GetDecorationData(data.EventNewsItem.LinkTarget);
			
			if (Uri.IsWellFormedUriString(decoData.ImagePath, UriKind.Absolute))
			{
				var url = decoData.ImagePath;
				var imageName = url.Substring(url.LastIndexOf("/") + 1);
				var localPath = Application.persistentDataPath + "/EventImageCache/" + imageName;

				PathEx.AssurePath(localPath);

				var getWait = new HttpModule.LoadRequest
				{
					WebPath = url,
					LocalCachePath = localPath,
					FallbackToCache = true
				};


				yield return WaitFor.Reply(getWait);

				if (getWait.Success && getWait.Data != null && eventNewsModule != null)
				{
					var texture = new Texture2D(0, 0, TextureFormat.ARGB32, false)
					{
						hideFlags = HideFlags.HideAndDontSave
					};

					if (texture.LoadImage(getWait.Data))
					{
						//EventModeData 관리 중인 곳에 캐싱
						data.DecoIamgeTexture = texture;
					}
				}
			}
			loadingCount--;
		}

		/// <summary>
		/// Polls once per frame until every counted download has finished.
		/// </summary>
		private IEnumerator InitUI(List<IScrollItemData> items)
		{
			while(loadingCount > 0)
			{
				yield return null;
			}

			// The field holds the same list object, so the removals and reordering below also
			// apply to what OpenEventStage searches.
			scrollDataList = items;

			// Hidden quest groups are dropped before the completion split.
			items.RemoveAll(data => IsHidden(data as EventScrollData));

			// Completed items move to the end in their original order: [A, B(done), C, D(done)]
			// becomes [A, C, B, D].
			var EventCompleteData = items.FindAll(data => IsComplete(data as EventScrollData));
			items.RemoveAll(data => IsComplete(data as EventScrollData));

			items.AddRange(EventCompleteData);

			new EventModeUI.Initialize()
			{
				IsDailyEvent = isDailyEvent,
				EventModeScrollDataList = items,
			}.Dispatch();

			new ManualWaitFinish().Dispatch();

			// 결과 화면에서 돌아왔으면 (SwitchToEventMode 의 StageGroupId) 그 묶음의 스테이지 목록을 엽니다
			var eventModeToShow = GameSystem.FindModule<MVStateModule>().EventModeToShow;
			// Set when returning from a result screen; reopens that group's stage list now that
			// scrollDataList exists.
			if (eventModeToShow != null && eventModeToShow.StageGroupId != null)
			{
				new OpenEventStage(eventModeToShow.StageGroupId, eventModeToShow.OpenPopupStageId).Dispatch();
			}
		}

		/// <summary>
		/// EventModeScrollData 및 EventQuestScrollData 의 진행상황을 보고 완료여부 판단
		/// </summary>
		private bool IsComplete(EventScrollData data)
		{
			// EventNewsType.StageGroup
			if (data is EventModeScrollData)
			{
				// A stage group counts as complete only when no stage is purchasable and every
				// stage has reached its MaxClearCount; an empty StageIdList therefore returns
				// true.
				EventModeScrollData scroll = data as EventModeScrollData;
				foreach (var item in scroll.StageGroupData.StageIdList)
				{
					var stageData = EventModeDataRepository.GetStageData(item);
					// 열쇠가 존재함 -> 미완료 퀘스트 임.
					if (stageData.IsPurchasable())
						return false;

					int maxClearCount = stageData.MaxClearCount;
					int clearCount = 0;
					var query = new EventModeModule.GetClearCountQuery
					{
						StageId = stageData.ID
					};
					// If the query fails the count stays 0, so the stage counts as unfinished
					// unless its MaxClearCount is 0. Example: max 3 with 2 clears returns false.
					if (query.Query())
					{
						clearCount = query.ClearCount;
					}

					if (clearCount < maxClearCount)
					{
						return false;
					}
				}
				return true;
			}
			// EventNewsType.QuestGroup
			else if (data is EventNewsScrollData)
			{
				EventNewsItem eventNews = (data as EventNewsScrollData).EventNewsItem;
				string questName = eventNews.LinkTarget;
				if (EventQuestDataRepository.EventQuestGroupDatas.ContainsKey(questName))
				{
					var questData = EventQuestDataRepository.EventQuestGroupDatas[questName];
					var key = new QuestKey(QuestType.QuestGroup, questName, 0);
					QuestRow questRow = serverDataModule.User.Quest.ReadByKey(key);
					var isReceive = questRow != null && questRow.rewarded;

					// A group with no reward products counts as complete once no quest row is left
					// unclaimed; a group with no quests at all also passes this test.
					bool completeQeusts = questData.ProductDatas.Count == 0 // 따로 보상 퀘스트가 없음 == 그룹 퀘스트 갯수 0개
						&& !GetEvenQuestScrollDataList(eventNews).Exists(scrollData => !scrollData.IsReceive);

					// Either the group reward has been received or the rewardless group has all
					// its quests claimed.
					return isReceive || completeQeusts;
				}
				else
				{
					return false;
				}
			}
			return false;
		}
		/// <summary>
		/// 숨겨진 이벤트 체크
		/// </summary>
		private bool IsHidden(EventScrollData data)
		{
			// Only quest-news items whose group data is flagged Hidden are hidden; stage groups
			// and unknown link targets stay visible.
			return (data as EventNewsScrollData) != null
				&& EventQuestDataRepository.EventQuestGroupDatas.TryGetValue((data as EventNewsScrollData).EventNewsItem.LinkTarget, out EventQuestGroupData groupData)
				&& groupData.Hidden;
		}

		[Handler]
		private bool Handler(GetComplete msg)
		{
			return IsComplete(msg.EventScrollData);
		}

		[Handler]
		private void Handler(EventModeScrollItem.SelectEventMode msg)
		{
			// Opens a stage group's stage list if the group's period is open; otherwise shows the
			// expired-period dialog.
			var stageGroupData = EventModeDataRepository.GetStageGroupData(msg.StageGroupId);

			/// 기간 체크
			if (CheckAvailability(stageGroupData))
			{
				// Local list that hides the scrollDataList field; it feeds only this popup.
				List<EventStageScrollData> scrollDataList = new List<EventStageScrollData>();

				// 보유한 스테이지만 추가
				foreach (int stageId in stageGroupData.StageIdList)
				{
					EventModeStageData stageData = EventModeDataRepository.GetStageData(stageId);

					var query = new EventModeModule.GetClearCountQuery
					{
						StageId = stageData.ID
					};

					scrollDataList.Add(new EventStageScrollData()
					{
						StageData = stageData,
						CardName = stageData.OpponentLeader,
						ClearCount = query.Query() ? query.ClearCount : 0,
						IsDailyStage = msg.IsDailyStage
					});
				}

				// The closure captures the list built above, so replaying it from history shows
				// clear counts as they were when the group was selected.
				Action popup = () =>
				{
					new EventStageUI.Initialize
					{
						CoverImage = msg.CoverImageTexture,
						EventModeData = stageGroupData,
						StageScrollDataList = scrollDataList
					}.Dispatch();
				};

				popup();

				new MVStateModule.AddHistory
				{
					Name = "Popup",
					Action = popup,
				}.Dispatch();
			}
			else
			{
				new ModalModule.OpenDialogueMessage
				{
					Description = LocalizationDataRepository.TranslateText("Text/EventMode/Popup/Error/INVALID_TIME"),
					ConfirmText = LocalizationDataRepository.TranslateText("Text/Button/Confirm"),
					OnConfirmAction = () =>
					{
						// Rebuilds the screen so the expired group can drop out of the news list.
						Initialize();
					}
				}.Dispatch();
			}
		}

		[Handler]
		private void Handler(StageTicketPurchasePopup.PuhrchaseTicket msg)
		{
			// Reopens the stage start dialog with the ticket flag, which lets Hanlder skip the
			// clear-count limit; recorded as "Popup2" so it can be replayed.
			Action popup = () =>
			{
				new EventStageScrollItem.SelectEventStage
				{
					StageDataID = msg.StageID,
					UseEntranceTicket = true
				}.Dispatch();
			};

			popup();

			new MVStateModule.AddHistory
			{
				Name = "Popup2",
				Action = popup,
			}.Dispatch();
		}

		[Handler]
		private void Hanlder(EventStageScrollItem.SelectEventStage msg)
		{
			EventModeStageData stageData = EventModeDataRepository.GetStageData(msg.StageDataID);

			int clearCount = 0;
			var query = new EventModeModule.GetClearCountQuery
			{
				StageId = stageData.ID
			};

			if (query.Query())
			{
				clearCount = query.ClearCount;
			}

			// With a ticket the clear-count check is skipped entirely; without one the stage must
			// still allow another clear.
			if (msg.UseEntranceTicket || stageData.IsAvailable(clearCount))
			{
				new ModalModule.OpenEventModeStartMessage
				{
					StageID = stageData.ID,
					UseEntranceTicket = msg.UseEntranceTicket,
					OnClose = () =>
					{
						// Closing the start dialog steps back one history entry, while confirming
						// clears history before the duel starts.
						new MVStateModule.PopHistory().Dispatch();
					},
					OnConfirm = () =>
					{
						new MVStateModule.ClearHistory().Dispatch();
					}
				}.Dispatch();
			}
			else
			{
				// 횟수 초과
				new ModalModule.OpenDialogueMessage
				{
					Description = LocalizationDataRepository.TranslateText("Text/EventMode/Popup/Error/CLEAR_COUNT_EXCEEDED"),
					ConfirmText = LocalizationDataRepository.TranslateText("Text/Button/Confirm"),
				}.Dispatch();
			}
		}

		[Handler]
		private IEnumerator Handler(OpenEventStage msg)
		{
			if (scrollDataList == null)
				yield break;

			// Finds the group among the items actually shown, so a hidden or absent group opens
			// nothing but the stage dialog below.
			IScrollItemData tempData = scrollDataList.Find(item =>
				item is EventModeScrollData && (item as EventModeScrollData).StageGroupData.Id == msg.StageGroupId);

			var data = tempData as EventModeScrollData;
			if (data != null)
			{
				EventModeScrollItem.SelectEventMode selectEventMode = new EventModeScrollItem.SelectEventMode
				{
					StageGroupId = msg.StageGroupId,
					CoverImageTexture = data.CoverImageTexture,
					IsDailyStage = data.IsDailyStage
				};
				selectEventMode.Dispatch();
			}

			// The stage dialog opens without a ticket, so the clear-count limit applies.
			if (msg.OpenPopupStageId != null)
			{				
				// EventModeClear 보내고 0.5초 대기
				yield return WaitFor.Seconds(0.5f);

				new EventStageScrollItem.SelectEventStage
				{
					StageDataID = msg.OpenPopupStageId.Value
				}.Dispatch();
			}
		}

		[Handler]
		private void Handler(EventModeScrollItem.SelectEventNews msg)
		{
			string targetKey = msg.EventNewsItem.LinkTarget;
			// Link targets are tried in order: absolute URL opens externally, a
			// MVStateModule.State name moves to that scene, anything else is read as a quest group
			// key.
			if (Uri.IsWellFormedUriString(targetKey, UriKind.Absolute))
			{
				Application.OpenURL(targetKey);
				return;
			}
			// 화면 이동
			if (EnumEx.IsParsable(typeof(MVStateModule.State), targetKey, false))
			{
				MoveToHelper.MoveToScene(targetKey);
			}
			// 퀘스트 이벤트
			else
			{
				var questData = EventQuestDataRepository.EventQuestGroupDatas[targetKey];
				var key = new QuestKey(QuestType.QuestGroup, targetKey, 0);

				Action popup = () =>
				{			
					// Server data is read inside the closure, so replaying the popup from history
					// shows the current quest progress and reward state.
					serverDataModule = GameSystem.FindModule<ServerDataModule>();

					var questRow = serverDataModule.User.Quest.ReadByKey(key);
					new EventQuestUI.Initialize
					{
						CoverImage = msg.CoverImageTexture,
						EventNewsData = msg.EventNewsItem,
						ScrollDataList = GetEvenQuestScrollDataList(msg.EventNewsItem),
						RewardData = questData.ProductDatas,
						IsReceive = questRow != null && questRow.rewarded
					}.Dispatch();
				};

				popup();

				new MVStateModule.AddHistory
				{
					Name = "Popup",
					Action = popup,
				}.Dispatch();
			}
		}

		/// <summary>
		/// Claims a quest group's reward; the message is replied to with Success only after the
		/// server call succeeds.
		/// </summary>
		[RequestHandler]
		private void Handler(EventQuestUI.ReceiveReward msg)
		{
			// 보상 Mail 컨트롤러 연동
			var rpcModule = GameSystem.FindModule<RPCModule>();

			rpcModule.Quest.CompleteQuestEventAsync(msg.EventNewsData.LinkTarget,
			result =>
			{
				// 수령 가능 상태
				string rewardKey = "EVENT_QUEST_REWARD";

				MailModule mailModule = GameSystem.FindModule<MailModule>();
				// Takes one pending reward batch under the shared key to show in the reward modal.
				List<MailRewardData> rewardDataList = mailModule.PopRewards(rewardKey, 1);

				new ModalModule.OpenMailRewardCall
				{
					RewardKey = rewardKey,
					RewardDataList = rewardDataList
				}.Dispatch();

				msg.Success = true;
				msg.Reply();

				// Runs after the reply, clearing the alert badge for this group.
				new AlertGoalModule.DeleteKeyCall(msg.EventNewsData.LinkTarget).Dispatch();
			},
			err =>
			{
				Trace.Error($"CompleteQuestAsync is Failed{err.msg}");

				ShowError(err.msg);
			});
		}

		[Handler]
		private void Handler(EventQuestScrollItem.ReceiveReward msg)
		{
			// 보상 Mail 컨트롤러 연동
			var rpcModule = GameSystem.FindModule<RPCModule>();

			// Claims one quest inside a group, then refreshes the popup's quest rows so the
			// claimed quest moves to the end.
			rpcModule.Quest.CompleteQuestAsync(msg.QuestName,
			result =>
			{
				// 수령 가능 상태
				string rewardKey = "EVENT_QUEST_REWARD";

				MailModule mailModule = GameSystem.FindModule<MailModule>();
				List<MailRewardData> rewardDataList = mailModule.PopRewards(rewardKey, 1);
				new ModalModule.OpenMailRewardCall
				{
					RewardKey = rewardKey,
					RewardDataList = rewardDataList
				}.Dispatch();

				new EventQuestUI.Update
				{
					ScrollDataList = GetEvenQuestScrollDataList(msg.EventNewsItem)
				}.Dispatch();

				new AlertGoalModule.DeleteKeyCall(msg.QuestName).Dispatch();
			},
			err =>
			{
				Trace.Error($"CompleteQuestAsync is Failed{err.msg}");

				ShowError(err.msg);
			});
		}

		[Handler]
		private void Handler(StartStage msg)
		{
			EventModeStageData stageData = EventModeDataRepository.GetStageData(msg.StageId);
			// The period is checked again at start time, since the list may have been opened
			// before the group expired.
			if (CheckAvailability(stageData))
			{
				DuelFactory.CreateDuel(stageData, msg.isUsingEntranceTicket);
				
			}
			else
			{
				new ModalModule.OpenDialogueMessage
				{
					Description = LocalizationDataRepository.TranslateText("Text/EventMode/Popup/Error/INVALID_TIME"),
					ConfirmText = LocalizationDataRepository.TranslateText("Text/Button/Confirm"),
					OnConfirmAction = () => 
					{
						// Pops the UI history entry before rebuilding the list.
						GameSystem.Dispatch(new UIHistoryModule.PopHistory());
						Initialize();
					}
				}.Dispatch();
			}
		}

		/// <summary>
		/// Builds one row per quest whose Group equals the news item's LinkTarget, with unclaimed
		/// quests first and claimed ones after, each group in dictionary order.
		/// </summary>
		private List<EventQuestScrollData> GetEvenQuestScrollDataList(EventNewsItem newsItem)
		{
			List<EventQuestScrollData> prearrangedDatas = new List<EventQuestScrollData>();
			List<EventQuestScrollData> completdDatas = new List<EventQuestScrollData>();

			Dictionary<string, EventQuestData> questDataDic = EventQuestDataRepository.EventQuestDatas;

			// 방어 코드
			if (questDataDic == null || questDataDic.Count == 0)
			{
				return new List<EventQuestScrollData>();
			}

			// 이벤트 세부 퀘스트 리스트
			List<EventQuestData> questDatas = questDataDic.Values
				.Where(x => x.Group == newsItem.LinkTarget)
				.ToList();

			// 방어 코드
			if (questDatas == null || questDatas.Count == 0)
			{
				return new List<EventQuestScrollData>();
			}

			foreach (EventQuestData questData in questDatas)
			{
				var scrollData = new EventQuestScrollData()
				{
					EventNewsItem = newsItem,
					QuestName = questData.Name,
					EventQuestUIData = new EventQuestUIData()
					{
						ID = prearrangedDatas.Count,
						TitleKey = questData.TitleKey,
						CommentKey = questData.DescKey,
						RewardList = questData.ProductDatas
					},
				};

				// 미션 리스트
				foreach (ObjectiveData objectiveData in questData.ObjectiveDatas)
				{
					// The objective's position in its quest is also the index of its Mission quest
					// key.
					int objectiveIndex = scrollData.ObjectiveDataList.Count;

					QuestKey questKey = new QuestKey(QuestType.Mission, questData.Name, objectiveIndex);
					string objectiveDescKey = LocalizationDataRepository.TranslateText(MissionObjectiveDataRepository.GetObjectiveDescKey(objectiveData.Type));
					string targetDesc = MissionTargetDataRepository.GetTargetDesc(objectiveData.Type, objectiveData.Target);
					string conditionDesc = MissionTargetDataRepository.GetConditionDesc(objectiveData.Type, objectiveData.Condition);
					// The translated template receives Count, target text and condition text as
					// arguments 0, 1 and 2.
					string desc = string.Format(objectiveDescKey, objectiveData.Count, targetDesc, conditionDesc);

					int count = objectiveData.Count;
					int progressCount = 0;

					QuestRow q = serverDataModule.User.Quest.ReadByKey(questKey);

					// A server row replaces the configured Count with its limit and caps progress
					// at it: limit 5 with progress 7 shows 5/5; without a row the row shows
					// 0/Count.
					if (q != null)
					{
						count = q.limit;
						progressCount = Math.Min(q.progress, count);
					}

					scrollData.ObjectiveDataList.Add(new EventQuestObjectiveUIData()
					{
						ID = objectiveIndex,
						DescriptionKey = desc,
						ProgressCount = progressCount,
						MaxCount = count
					});
				}

				// 일반 퀘스트 진행상황 체크
				QuestKey key = new QuestKey(QuestType.Quest, questData.Name, 0);
				var quest = serverDataModule.User.Quest.ReadByKey(key);
				// A quest is claimed when its Quest-type row at index 0 has been rewarded.
				scrollData.IsReceive = quest != null && quest.rewarded;

				if (scrollData.IsReceive)
				{
					completdDatas.Add(scrollData);
				}
				else
				{
					prearrangedDatas.Add(scrollData);
				}
			}
			prearrangedDatas.AddRange(completdDatas);
			return prearrangedDatas;
		}

		private bool CheckAvailability(EventModeStageData stageData)
		{
			// Resolves the stage's group and checks the group's period against UTC now.
			EventModeStageGroupData stageGroupData = EventModeDataRepository.GetStageGroupData(stageData.StageGroupId);
			return stageGroupData.IsAvailable(DateTime.UtcNow);
		}

		private bool CheckAvailability(EventModeStageGroupData stageGroupData)
		{
			return stageGroupData.IsAvailable(DateTime.UtcNow);
		}
		/// <summary>
		/// CompleteQuest 및 CompleteQuestEvent Fail 값 처리
		/// </summary>
		/// <param name="error"> "INVALID_QUEST" or "INVALID_QUEST_EVENT" 일때 만 체크 </param>
		private void ShowError(string error)
		{
			// Only these two server codes pop the UI history and show the expired-period dialog;
			// any other error is just logged by the caller.
			switch(error)
			{
				case "INVALID_QUEST":
				case "INVALID_QUEST_EVENT":
					GameSystem.Dispatch(new UIHistoryModule.PopHistory());
					new ModalModule.OpenDialogueMessage
					{
						Description = LocalizationDataRepository.TranslateText("Text/EventMode/Popup/Error/INVALID_TIME"),
						ConfirmText = LocalizationDataRepository.TranslateText("Text/Button/Confirm"),
					}.Dispatch();
					break;
			}
		}
	}
}
