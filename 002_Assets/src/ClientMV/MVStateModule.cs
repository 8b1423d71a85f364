using System;
using System.Collections.Generic;
using Melvezo;
using UnityEngine;

namespace ClientMV
{
	/// <summary>
	/// 화면 상태 모듈. 상태를 바꾸면 그 상태의 장면("상태이름" + "Scene")을 불러오고, 다 불러오면 StateSwitchComplete 를 보냅니다.
	/// 상태 안에서 연 화면(팝업, 스크롤 위치)은 AddHistory 로 남겨 두었다가 그 상태로 돌아오면 다시 엽니다.
	/// </summary>
	public partial class MVStateModule : Module
	{
		/// <summary>
		/// Member names become scene names through GetSceneName, so renaming a member also requires
		/// renaming its "&lt;Name&gt;Scene".
		/// </summary>
		public enum State
		{
			None,
			Registration,
			MainMenu,
			Worldmap,
			CampaignComics,
			Shop,
			DeckEditor,
			ContentsDeckEditor,
			Decompose,
			CardBook,
			Laboratory,
			ArenaPreparation,
			RankStandby,
			Blitz,
			Battle,
			Operation,
			EventMode,
			EventModeDaily,
			SpecialMission,
			Infinity,
			Guild,
			Duel,
			Matching,
			EventQuest,
			DuelResult,
			RankResult,
			SakaarArenaResult,
			BlitzResult,
			Roguelike,
		}

		public class SwitchToState : MessageBase
		{
			public State State;

			public SwitchToState(State state)
			{
				State = state;
			}
		}

		public class SwitchToWorldmap : MessageBase
		{
			public int? InitialStageID;
			public int? AutoStartStageID;
		}

		public class SwitchToLaboratory : MessageBase
		{
		}

		public class SwitchToShop : MessageBase
		{
			public string ShopType;
		}

		public class SwitchToEventMode : MessageBase
		{
			public string EventName;
			public string StageGroupId;
			public int? OpenPopupStageId;
			public bool IsDailyEvent;
		}

		public class SwitchToSpecialMission : MessageBase
		{
			public int? StageId;
			public bool isOpenPopup;
		}

		/// <summary> 작전(Trial) 화면으로 바꿉니다. isOpenPopup 이면 StageId 스테이지의 창을 엽니다 </summary>
		public class SwitchToOperation : MessageBase
		{
			public int? StageId;
			public bool isOpenPopup;
		}

		/// <summary> 만화 장면(SceneName)을 보여 줍니다. 다 보면 NextAction (없으면 월드맵) </summary>
		public class SwitchToCampaignComics : MessageBase
		{
			public string SceneName;
			public int ComicsStageID;
			public Action NextAction;
		}

		/// <summary> 저장해 둔 듀얼을 전투 장면에서 이어서 합니다 </summary>
		public class SwitchToRecoverDuel : MessageBase
		{
			public EvtaRel.Duel.Duel Duel;
			public DuelScene.DuelSceneParameter DuelSceneParameter;
			public EvtaRel.Duel.Scenario.Scenario Scenario;
		}

		/// <summary> 기록해 둔 듀얼을 처음부터 기록된 행동대로 다시 봅니다 </summary>
		public class SwitchToReplayDuel : MessageBase
		{
			public List<EvtaRel.Duel.ObserveAction> Actions;
			public EvtaRel.Duel.DuelParameter DuelParameter;
			public DuelScene.DuelSceneParameter DuelSceneParameter;
			public bool IsObserveModeShowHand;
			public EvtaRel.Duel.Hand Hand;
		}

		/// <summary> 덱 종류(랩 아레나, 블리츠, 엘리미네이션...)마다 따로 있는 덱 편집 화면으로 바꿉니다. 장면은 ContentsDeckType 으로 그 덱을 엽니다 </summary>
		public class SwitchToContentsDeckEditor : MessageBase
		{
			public global::ClientMV.DeckEditor.DeckType DeckType;
			// 다른 판의 모양: 덱 종류를 설명(덱 종류, 대전 종류)으로 넘깁니다
			public global::ClientMV.DeckEditor.ContentsDeckEditorModule.Description DeckEditorDescription
			{
				// Computed from the two fields each time it is read. Assigning it overwrites
				// DeckType and DuelType.
				get => new global::ClientMV.DeckEditor.ContentsDeckEditorModule.Description { DeckType = DeckType, DuelType = DuelType };
				set { DeckType = value.DeckType; DuelType = value.DuelType; }
			}
			public EvtaRel.Duel.DuelType DuelType;
		}

		/// <summary> 대전 상대 찾기 화면으로 바꿉니다. 장면은 MatchingDuelType 의 대기열에 들어갑니다 </summary>
		public class SwitchToMatching : MessageBase
		{
			public EvtaRel.Duel.DuelType DuelType;

			public SwitchToMatching(EvtaRel.Duel.DuelType duelType)
			{
				DuelType = duelType;
			}

			/// <summary>
			/// Converted by an enum cast, which relies on both enums having matching numeric
			/// values.
			/// </summary>
			public SwitchToMatching(EvtaRel.Duel.DuelParameter.DuelType duelType)
				: this((EvtaRel.Duel.DuelType)duelType)
			{
			}
		}

		/// <summary> 대전을 시작합니다. 대전 상태(장면)로 바꾸고, 장면의 대전 모듈이 DuelToStart 의 대전을 엽니다 (서버 대전이면 Duel 을 함께 줍니다) </summary>
		public class SwitchToDuel : MessageBase
		{
			public EvtaRel.Duel.DuelParameter DuelParameter;
			public DuelScene.DuelSceneParameter DuelSceneParameter;
			public EvtaRel.Duel.Duel Duel;
		}

		/// <summary> 상태의 장면을 다 불러왔습니다 </summary>
		public class StateSwitchComplete : MessageBase
		{
			public State State;
		}

		/// <summary> 지금 상태에서 연 화면. 이 상태로 돌아오면 Action 으로 다시 엽니다 </summary>
		public class AddHistory : MessageBase
		{
			public string Name;
			public Action Action;
		}

		public class PopHistory : MessageBase
		{
		}

		public class ClearHistory : MessageBase
		{
			public bool IsForce;
		}

		[Injection] private MVSceneLoadModule sceneLoadModule;

		/// <summary>
		/// There is one list per state. A list is kept after its state is left and replayed when
		/// that state loads again. Only ClearHistory empties it.
		/// </summary>
		private readonly Dictionary<State, List<AddHistory>> histories = new Dictionary<State, List<AddHistory>>();

		public State CurrentState { get; private set; }

		/// <summary> 마지막으로 요청된 대전. 대전 장면이 이것으로 대전을 엽니다 </summary>
		public SwitchToDuel DuelToStart { get; private set; }

		/// <summary> 마지막으로 연 덱 편집 화면의 덱 종류 </summary>
		public global::ClientMV.DeckEditor.DeckType ContentsDeckType { get; private set; }

		/// <summary> 마지막으로 연 월드맵. 월드맵 장면이 InitialStageID 의 지도를 열고 AutoStartStageID 의 스테이지를 시작합니다 </summary>
		public SwitchToWorldmap WorldmapToShow { get; private set; }

		/// <summary> 마지막으로 연 만화. 만화 장면(SceneName)의 ComicsMainModule 이 페이지를 다 보여 주면 NextAction 을 실행합니다 </summary>
		public SwitchToCampaignComics ComicsToShow { get; private set; }

		/// <summary> 마지막으로 연 이벤트 모드. 이벤트 모드 장면이 StageGroupId 의 스테이지 목록과 OpenPopupStageId 의 시작 창을 엽니다 </summary>
		public SwitchToEventMode EventModeToShow { get; private set; }

		/// <summary> 마지막으로 연 상점. 상점 장면이 ShopType 의 분류로 엽니다 </summary>
		public SwitchToShop ShopToShow { get; private set; }

		/// <summary> 마지막으로 연 스페셜 미션. 스페셜 미션 장면이 isOpenPopup 이면 StageId 의 스테이지 창을 엽니다 </summary>
		public SwitchToSpecialMission SpecialMissionToShow { get; private set; }

		/// <summary> 마지막으로 연 작전 화면. 작전 장면이 isOpenPopup 이면 StageId 의 스테이지 창을 엽니다 </summary>
		public SwitchToOperation OperationToShow { get; private set; }

		/// <summary> 마지막으로 상대를 찾기 시작한 대전 종류 </summary>
		public EvtaRel.Duel.DuelType MatchingDuelType { get; private set; }

		public static string GetSceneName(State state)
		{
			// Example: State.Worldmap gives "WorldmapScene".
			return state + "Scene";
		}

		/// <summary> 메인 UI(메뉴)를 띄우는 상태의 장면인지. 등록, 만화, 전투 장면과 상태에 없는 장면에서는 메인 UI를 숨깁니다 </summary>
		public static bool IsShowMainUI(string sceneName)
		{
			// The match is exact. A scene that no member maps to returns false, including comics
			// scenes loaded by a custom name.
			foreach (State state in Enum.GetValues(typeof(State)))
			{
				if (GetSceneName(state) != sceneName)
				{
					continue;
				}

				switch (state)
				{
					case State.None:
					case State.Registration:
					case State.CampaignComics:
					case State.Battle:
					case State.Duel:
					case State.Matching:
						return false;
					default:
						return true;
				}
			}
			return false;
		}

		[Handler]
		private void OnHandle(SwitchToState msg)
		{
			Switch(msg.State);
		}

		[Handler]
		private void OnHandle(SwitchToWorldmap msg)
		{
			// The *ToShow values are stored before switching, so the new scene can read them once
			// it has loaded.
			WorldmapToShow = msg;
			Switch(State.Worldmap);
		}

		[Handler]
		private void OnHandle(SwitchToLaboratory msg)
		{
			Switch(State.Laboratory);
		}

		[Handler]
		private void OnHandle(SwitchToShop msg)
		{
			ShopToShow = msg;
			Switch(State.Shop);
		}

		[Handler]
		private void OnHandle(SwitchToEventMode msg)
		{
			EventModeToShow = msg;
			// Both event states read the same EventModeToShow.
			Switch(msg.IsDailyEvent ? State.EventModeDaily : State.EventMode);
		}

		[Handler]
		private void OnHandle(SwitchToSpecialMission msg)
		{
			SpecialMissionToShow = msg;
			Switch(State.SpecialMission);
		}

		[Handler]
		private void OnHandle(SwitchToOperation msg)
		{
			OperationToShow = msg;
			Switch(State.Operation);
		}

		[Handler]
		private void OnHandle(SwitchToCampaignComics msg)
		{
			ComicsToShow = msg;
			// Comics load the message's scene name instead of "CampaignComicsScene".
			Switch(State.CampaignComics, sceneName: msg.SceneName);
		}

		[Handler]
		private void OnHandle(SwitchToRecoverDuel msg)
		{
			// Duel modules are registered only after the Duel scene has loaded, and only if the
			// state is still Duel.
			Switch(State.Duel, () =>
			{
				RegisterDuelModules(msg.Duel.DuelType);
				GameSystem.FindModule<DuelModule>().SetDuel(msg.Duel);
				GameSystem.FindModule<DuelScene.DuelSceneMainModule>().RecoverDuel(msg.Duel.MyPlayerNo, msg.DuelSceneParameter, msg.Scenario);
			});
		}

		[Handler]
		private void OnHandle(SwitchToReplayDuel msg)
		{
			Switch(State.Duel, () =>
			{
				RegisterDuelModules(EvtaRel.Duel.DuelType.Replay);
				// The cast relies on the Replay modules from CreateDuelModules providing an
				// ObserverDuelModule as the DuelModule.
				ObserverDuelModule observer = (ObserverDuelModule)GameSystem.FindModule<DuelModule>();
				observer.SetDuel(msg.Actions, msg.IsObserveModeShowHand); // 기록된 행동의 실행들을 기록된 시간 간격대로 다시 봅니다
				DuelScene.DuelFactory.InitDuel(msg.DuelParameter, msg.DuelSceneParameter, msg.Hand);
				GameSystem.FindModule<DuelScene.DuelSceneMainModule>().InitializeBattlefield();
				observer.StartDuel();
			});
		}

		[Handler]
		private void OnHandle(SwitchToContentsDeckEditor msg)
		{
			ContentsDeckType = msg.DeckType;
			Switch(State.ContentsDeckEditor);
		}

		[Handler]
		private void OnHandle(SwitchToMatching msg)
		{
			MatchingDuelType = msg.DuelType;
			Switch(State.Matching);
		}

		[Handler]
		private void OnHandle(SwitchToDuel msg)
		{
			DuelToStart = msg;
			Switch(State.Duel, () =>
			{
				// Reads DuelToStart when loading completes, not when the message arrives.
				RegisterDuelModules(DuelToStart.DuelParameter.Type);
				GameSystem.FindModule<DuelScene.DuelSceneMainModule>().OpenDuel(DuelToStart);
			});
		}

		private readonly List<IModule> duelModules = new List<IModule>();

		/// <summary> 대전 장면을 다 불러오면 그 대전 종류의 모듈(DuelFactory.CreateDuelModules)을 등록합니다 </summary>
		private void RegisterDuelModules(EvtaRel.Duel.DuelType type)
		{
			// The previous duel's modules are removed first, so only one duel's set is registered
			// at a time.
			UnregisterDuelModules();
			duelModules.AddRange(DuelScene.DuelFactory.CreateDuelModules(type));
			foreach (IModule module in duelModules)
			{
				GameSystem.RegisterModule(module);
			}
		}

		[Handler]
		private void OnHandle(AddHistory msg)
		{
			// History is always added to the current state's list, not to the state that was open
			// when the screen was shown.
			GetHistory(CurrentState).Add(msg);
		}

		[Handler]
		private void OnHandle(PopHistory msg)
		{
			List<AddHistory> history = GetHistory(CurrentState);
			if (history.Count > 0)
			{
				history.RemoveAt(history.Count - 1);
			}
		}

		[Handler]
		private void OnHandle(ClearHistory msg)
		{
			// IsForce clears every state's history. Otherwise only the current state's history is
			// cleared.
			if (msg.IsForce)
			{
				histories.Clear();
				return;
			}
			GetHistory(CurrentState).Clear();
		}

		private List<AddHistory> GetHistory(State state)
		{
			List<AddHistory> history;
			if (histories.TryGetValue(state, out history) == false)
			{
				history = new List<AddHistory>();
				histories.Add(state, history);
			}
			return history;
		}

		/// <summary> 지난 대전의 모듈을 내립니다 (대전 장면을 떠날 때, 다음 대전을 열 때) </summary>
		private void UnregisterDuelModules()
		{
			foreach (IModule module in duelModules)
			{
				GameSystem.UnregisterModule(module);
			}
			duelModules.Clear();
		}

		private void Switch(State state, Action onSwitched = null, string sceneName = null)
		{
			// Leaving Duel drops the duel modules right away. Switching Duel to Duel keeps them
			// until RegisterDuelModules replaces them after loading.
			if (state != State.Duel)
			{
				UnregisterDuelModules();
			}
			Debug.Log("MVStateModule: " + CurrentState + " -> " + state);
			CurrentState = state;
			sceneLoadModule.Load(sceneName ?? GetSceneName(state), onCompleted: (sceneName, success, elapsed) =>
			{
				// A failed load, or a load overtaken by a later switch, does nothing. This stops a
				// stale scene from replaying history or reporting completion.
				if (success == false || CurrentState != state)
				{
					return;
				}

				// Iterates over a copy, so that replayed actions can add or pop history without
				// breaking the loop.
				foreach (AddHistory history in GetHistory(state).ToArray())
				{
					history.Action?.Invoke();
				}
				// Order: history replay first, then the state-specific setup, the tutorial check,
				// and finally StateSwitchComplete.
				onSwitched?.Invoke();
				new TutorialModule.CheckCall().Dispatch(); // 장면을 다 불러오면 메뉴 튜토리얼을 확인합니다 (SceneTransition.LoadNextScene 처럼)
				new StateSwitchComplete { State = state }.Dispatch();
			});
		}

		/// <summary> 스페셜 미션 도입 만화(SceneName)를 만화 장면으로 보여 줍니다. 다 보면 NextAction </summary>
		public class SwitchToSpecialMissionIntro : MessageBase
		{
			public string SceneName;
			public Action NextAction;
			public int StageID;
		}

		[Handler]
		private void OnHandle(SwitchToSpecialMissionIntro msg)
		{
			// Goes through the comics handler so that ComicsToShow is set as for campaign comics.
			new SwitchToCampaignComics { SceneName = msg.SceneName, ComicsStageID = msg.StageID, NextAction = msg.NextAction }.Dispatch();
		}

		/// <summary> 서버 대전(PvP)을 시작합니다. SwitchToDuel 과 같이 처리됩니다 </summary>
		public class SwitchToPvP : SwitchToDuel
		{
		}

		/// <summary> 이벤트 퀘스트 화면을 엽니다: 이벤트 퀘스트 상태(장면)로 바꾸고, 장면의 모듈이 EventQuestToShow 의 이벤트(소식의 LinkTarget 이 퀘스트 그룹)를 보여 줍니다 </summary>
		public class SwitchToEventQuest : MessageBase
		{
			public ClientMV.Protocol.EventNewsItem Event;
		}

		public SwitchToEventQuest EventQuestToShow { get; private set; }

		[Handler]
		private void OnHandle(SwitchToEventQuest msg)
		{
			EventQuestToShow = msg;
			Switch(State.EventQuest);
		}
	}
}
