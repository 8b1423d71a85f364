/*
 * Opens a per-content deck editor screen and handles that screen's requests to start a match or
 * show a ranking popup. Initialize picks the UI initialize message from the deck type that
 * MVStateModule holds. The StartDuel handler routes to the Elimination, Lab Arena or Blitz flow,
 * and each flow is guarded by its own flag so a repeated press does not start it twice. Each rank
 * popup handler first reads season info, then reads the ranking inside that callback, and then
 * dispatches a popup. Outside the season it dispatches the same popup with no end time and empty
 * lists.
 */
using System.Linq;
using ClientMV.Data;
using static ClientMV.Data.DB;
using ClientMV.DuelScene;
using ClientMV.Protocol;
using ClientMV.UI.DeckEditor;
using ClientMV.UI.Modal;
using ClientMV.UI.RankingArena;
using EvtaRel.Duel;
using Melvezo;
using DuelType = EvtaRel.Duel.DuelType;
using UnityEngine;

namespace ClientMV.DeckEditor
{
	public class ContentsDeckEditorModule : Module
	{
		[Injection]
		private LabArenaModule labArenaModule;

		[Injection]
		private BlitzArenaModule blitzModule;

		[Injection]
		private EliminationModule eliminationModule;

		/// <summary>
		/// Set once a Lab Arena switch to matching is dispatched. While it is true, further Lab
		/// Arena StartDuel messages do nothing.
		/// </summary>
		private bool isStartLabArena;

		/// <summary>
		/// Set when the Blitz ranking flow is initiated. The callback handed to Initiate clears it,
		/// which allows another start.
		/// </summary>
		private bool isStartBlitzArena;

		private bool isStartElimination;

		// 개별 덱 편집 장면의 ModuleSetup 이 등록하면 MVStateModule 이 연 덱 종류로 화면을 엽니다
		public override void OnRegistered()
		{
			Initialize(GameSystem.FindModule<MVStateModule>().ContentsDeckType);
		}

		/// <summary>
		/// Lab Arena and Elimination share one Initialize message that differs only in the duel
		/// type. Blitz has its own message. Any other deck type only logs a warning and opens
		/// nothing.
		/// </summary>
		public void Initialize(DeckType deckType)
		{
			switch (deckType)
			{
			case DeckType.Laboratory_Arena:
				new ContentsDeckEditorUI.Initialize
				{
					DuelType = DuelType.LabArena
				}.Dispatch();
				break;
			case DeckType.Blitz:
				// The ranked-Blitz switch comes from the last row of the tier table. Last() throws
				// if that repository is empty.
				new ContentsDeckEditorUI.InitializeBlitz
				{
					OpenRankBlitz = DB.BlitzPVPTierDataRepository.Last().IsCompetitiveArena
				}.Dispatch();
				break;
			case DeckType.Elimination:
				new ContentsDeckEditorUI.Initialize
				{
					DuelType = DuelType.Elimination
				}.Dispatch();
				break;
			default:
				Debug.LogWarning("개별 덱에디터가 없는 컨텐츠입니다.");
				break;
			}
		}

		[Handler]
		private void Handler(ContentsDeckEditorUI.StartDuel msg)
		{
			switch (msg.DuelType)
			{
			case DuelType.Elimination:
				if (!isStartElimination && eliminationModule.IsRunningSeason())
				{
					new EliminationModule.StartDuelCall().Dispatch();
					isStartElimination = true;
				}
				break;
			case DuelType.LabArena:
				if (!isStartLabArena && labArenaModule.IsRunningSeason())
				{
					new MVStateModule.SwitchToMatching(msg.DuelType).Dispatch();
					isStartLabArena = true;
				}
				break;
			case DuelType.BlitzPVP:
			{
				// Blitz PvP is gated on BlitzPVE Normal progress. If the query fails, stage 700001
				// starts instead. If the last finished ID is below 700002 (for example 700001),
				// stage 700002 starts. Only at 700002 or above does control reach the arena checks
				// below.
				StoryHistoryModule.GetMaxFinishedQuery getMaxFinishedQuery = new StoryHistoryModule.GetMaxFinishedQuery(DuelType.BlitzPVE, StageDifficulty.Normal);
				if (getMaxFinishedQuery.Query())
				{
					if (getMaxFinishedQuery.LastID < 700002)
					{
						BlitzModeStageData stageData = DB.BlitzModeDataRepository.GetStageData(700002);
						DuelFactory.CreateDuel(stageData);
						break;
					}
				}
				else
				{
					BlitzModeStageData stageData = DB.BlitzModeDataRepository.GetStageData(700001);
					DuelFactory.CreateDuel(stageData);
					break;
				}
				BlitzArenaModule blitzArenaModule = GameSystem.FindModule<BlitzArenaModule>();
				// In a competition arena whose season is not running, the press is ignored without
				// any message.
				if (blitzArenaModule.IsCompetitionArena() && !blitzArenaModule.IsRunningSeason())
				{
					break;
				}
				if (!isStartBlitzArena)
				{
					DeckModule deckModule = GameSystem.FindModule<DeckModule>();
					// The Blitz deck is stored as the scripted deck before it is saved as the
					// recent duel and before the ranking manager starts. This way the started duel
					// and the recent-duel record use the same deck.
					deckModule.ScriptedDeckInfo = deckModule.GetDeckInfo(DeckType.Blitz);
					RecentDeckHandler.SaveCurrentDuel(deckModule.ScriptedDeckInfo, DuelType.BlitzPVP);
					BlitzDuelRankingManagerModule blitzDuelRankingManagerModule = GameSystem.FindModule<BlitzDuelRankingManagerModule>();
					blitzDuelRankingManagerModule.Initiate(delegate
					{
						isStartBlitzArena = false;
					});
					isStartBlitzArena = true;
				}
				break;
			}
			default:
				Debug.LogWarning("개별 덱에디터가 없는 컨텐츠입니다.");
				break;
			}
		}

		[Handler]
		private void Handler(ContentsDeckEditorUI.ShowLabArenaRankPopup msg)
		{
			// Passing includeClosingTime: false means the live ranking is fetched only under the
			// stricter season check. Otherwise the empty popup below is shown.
			if (labArenaModule.IsRunningSeason(includeClosingTime: false))
			{
				labArenaModule.ReadSeasonInfo(delegate(LabArena_ReadSeasonInfo.Ret seasonResult)
				{
					labArenaModule.ReadRanking(delegate(LabArena_ReadRanking.Ret rankingResult)
					{
						new ModalModule.OpenLabArenaRankPopup
						{
							// The end time prefers the last season's end and falls back to the
							// schedule's end when that is null. Each ranker is paired with its
							// cached user entry by userId.
							EndTime = (seasonResult.lastSeason.endTime ?? seasonResult.schedule.endTime),
							MyRankList = rankingResult.nearbyRankers.Select((PVPRanker x) => ArenaScrollData.CreateLabArenaScrollData(x, rankingResult.userCaches[x.userId])).ToList(),
							Top100RankList = rankingResult.topRankers.Select((PVPRanker x) => ArenaScrollData.CreateLabArenaScrollData(x, rankingResult.userCaches[x.userId])).ToList()
						}.Dispatch();
					});
				});
			}
			else
			{
				new ModalModule.OpenLabArenaRankPopup
				{
					EndTime = null,
					MyRankList = new System.Collections.Generic.List<ArenaScrollData>(),
					Top100RankList = new System.Collections.Generic.List<ArenaScrollData>()
				}.Dispatch();
			}
		}

		[Handler]
		private void Handler(ContentsDeckEditorUI.ShowEliminationRankPopup msg)
		{
			// Elimination gates on IsAvailableTime rather than a season check. It passes null for
			// the extra arguments of both reads.
			if (eliminationModule.IsAvailableTime())
			{
				eliminationModule.ReadSeasonInfo(delegate(PVPSeason lastSeason, ScheduleRow schedule)
				{
					eliminationModule.ReadRanking(null, delegate(int? myRank, System.Collections.Generic.List<EliminationUserInfo> topRankers, System.Collections.Generic.List<EliminationUserInfo> nearbyRankers, System.Collections.Generic.List<EliminationUserInfo> friends)
					{
						new ModalModule.OpenEliminationRankPopup
						{
							// Unlike the other two popups, user entries here come from the
							// module's own UserCaches, not from the ranking result.
							EndTime = (lastSeason.endTime ?? schedule.endTime),
							MyRankList = nearbyRankers.Select((EliminationUserInfo x) => ArenaScrollData.CreateEliminationScrollData(x, eliminationModule.UserCaches[x.userId])).ToList(),
							Top100RankList = topRankers.Select((EliminationUserInfo x) => ArenaScrollData.CreateEliminationScrollData(x, eliminationModule.UserCaches[x.userId])).ToList()
						}.Dispatch();
					});
				}, null);
			}
			else
			{
				new ModalModule.OpenEliminationRankPopup
				{
					EndTime = null,
					MyRankList = new System.Collections.Generic.List<ArenaScrollData>(),
					Top100RankList = new System.Collections.Generic.List<ArenaScrollData>()
				}.Dispatch();
			}
		}

		[Handler]
		private void Handler(ContentsDeckEditorUI.ShowSlotPVPRankPopup msg)
		{
			if (blitzModule.IsRunningSeason(includeClosingTime: false))
			{
				blitzModule.ReadSeasonInfo(delegate(BlitzArena_ReadSeasonInfo.Ret seasonResult)
				{
					blitzModule.ReadRanking(delegate(BlitzArena_ReadRanking.Ret rankingResult)
					{
						new ModalModule.OpenBlitzRankPopup
						{
							// Same shape as the Lab Arena popup, built with the Blitz scroll-data
							// factory from the Blitz season and ranking replies.
							EndTime = (seasonResult.lastSeason.endTime ?? seasonResult.schedule.endTime),
							MyRankList = rankingResult.nearbyRankers.Select((PVPRanker x) => ArenaScrollData.CreateBlitzScrollData(x, rankingResult.userCaches[x.userId])).ToList(),
							Top100RankList = rankingResult.topRankers.Select((PVPRanker x) => ArenaScrollData.CreateBlitzScrollData(x, rankingResult.userCaches[x.userId])).ToList()
						}.Dispatch();
					});
				});
			}
			else
			{
				new ModalModule.OpenBlitzRankPopup
				{
					EndTime = null,
					MyRankList = new System.Collections.Generic.List<ArenaScrollData>(),
					Top100RankList = new System.Collections.Generic.List<ArenaScrollData>()
				}.Dispatch();
			}
		}

		/// <summary> 개별 덱 에디터를 열 때 넘기는 내용: 고칠 덱의 종류와 그 덱으로 하는 대전의 종류 </summary>
		public class Description
		{
			public DeckType DeckType;
			public DuelType DuelType;
		}
	}
}
