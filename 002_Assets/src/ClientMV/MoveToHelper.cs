/*
 * Turns a target state, plus an optional target name, into the event that switches to it. Both
 * public overloads go through MoveTo_Internal. Most states dispatch a plain SwitchToState. Event
 * modes, campaign comics, shop and special mission build their own events, while arena preparation
 * and rank standby first check a module and may dispatch nothing.
 */
using Melvezo;
using ClientMV.Data;
using ClientMV.DuelScene;

namespace ClientMV
{
	/// <summary>
	/// State 이동에 대한 구현 및 예외처리를 모듈과 분할하여 클래스에 옮겨 해소
	/// 추가적인 처리가 필요하거나 일정이 진전됨에 따라 예외처리등을 하게 될때
	/// 사용
	/// </summary>
	public static class MoveToHelper
	{
		public static void MoveToScene(MVStateModule.State state, string target)
		{
			// The target is read only by the two event-mode cases.
			MoveTo_Internal(state, target);
		}

		public static void MoveToScene(string state)
		{
			MVStateModule.State stateValue = state.Parse<MVStateModule.State>();
			// The target is null here, so event modes reached through this overload carry no event
			// name.
			MoveTo_Internal(stateValue, null);
		}

		private static void MoveTo_Internal(MVStateModule.State state, string target)
		{
			switch (state)
			{
				case MVStateModule.State.EventMode:
					{
						var nextStateEvent = new MVStateModule.SwitchToEventMode();
						nextStateEvent.EventName = target;
						// Both event-mode cases dispatch the same event type and differ only in
						// IsDailyEvent.
						nextStateEvent.IsDailyEvent = false;
						nextStateEvent.Dispatch();
					}
					break;

				case MVStateModule.State.EventModeDaily:
					{
						var nextStateEvent = new MVStateModule.SwitchToEventMode();
						nextStateEvent.EventName = target;
						nextStateEvent.IsDailyEvent = true;
						nextStateEvent.Dispatch();
					}
					break;

                case MVStateModule.State.CampaignComics:
                case MVStateModule.State.Shop:
					{
						// CampaignComics and Shop share one case block, which branches on state
						// again.
						if (state == MVStateModule.State.CampaignComics)
						{
							// 다음 캠페인의 코믹스로 이동
							var stageData = DB.CampaignStageDataManager;
							int stageID = stageData.GetSucceedingStageID();

							CampaignStageData nextStageData = stageData.GetStageDataByID(stageID);

							// 인트로 코믹스 이들 경우 언락 유무를 확인하다.
							if (nextStageData.IsIntroComics())
							{
                                var isAvailableProgressQuery = new UnlockMessage.IsAvailableProgressQuery(stageID.ToString());
                                // The break leaves the switch only when the query succeeds and
                                // reports the stage as unavailable. If Query returns false, the
                                // comics are opened anyway.
                                if (isAvailableProgressQuery.Query() && isAvailableProgressQuery.IsAvailable == false)
                                {
                                    // 진행불가 메세지 출력은 IsAvailableProgressQuery에서 처리됨.
                                    break;
                                }
                                else
                                {
                                    // For a battle stage, NextAction is set to create the duel for
                                    // that stage; otherwise it is null.
                                    System.Action nextAction = nextStageData.IsBattle ? () =>
                                    {
                                        ClientMV.DuelScene.DuelFactory.CreateDuel(nextStageData);
                                    } : (System.Action)null;

                                    var comicsEvent = new MVStateModule.SwitchToCampaignComics();
                                    comicsEvent.SceneName = nextStageData.Comics;
                                    comicsEvent.ComicsStageID = nextStageData.ID;
                                    comicsEvent.NextAction = nextAction;
                                    Melvezo.GameSystem.Dispatch(comicsEvent);
                                }
							}
							else
							{
                                Melvezo.GameSystem.Dispatch(new MVStateModule.SwitchToWorldmap());
							}
						}
						else if (state == MVStateModule.State.Shop)
						{
							var shopEvent = new MVStateModule.SwitchToShop();
							shopEvent.Dispatch();
						}
					}
					break;
				case MVStateModule.State.SpecialMission:
					{
						var nextStateEvent = new MVStateModule.SwitchToSpecialMission();
						nextStateEvent.StageId = null;
						nextStateEvent.Dispatch();
					}
					break;

				case MVStateModule.State.ArenaPreparation:
					{
						ChallengeModule challengeModule = Melvezo.GameSystem.FindModule<ChallengeModule>();
						// Nothing is dispatched, and nothing is shown here, when there is no
						// schedule or the arena is unavailable.
						if (challengeModule.Schedule != null && challengeModule.IsAvailableArena() == true)
						{
							var nextStateEvent = new MVStateModule.SwitchToState(state);
							nextStateEvent.Dispatch();
						}
					}
					break;

				case MVStateModule.State.RankStandby:
					{
						RankingArenaModule instance = Melvezo.GameSystem.FindModule<RankingArenaModule>();
						// Standby is entered when the arena is not a competition arena, or when a
						// season is running.
						if (!instance.IsCompetitionArena() || instance.IsRunningSeason() == true)
						{
							var nextStateEvent = new MVStateModule.SwitchToState(state);
							nextStateEvent.Dispatch();
						}
					}
					break;

				default:
					{
						var nextStateEvent = new MVStateModule.SwitchToState(state);
						nextStateEvent.Dispatch();
					}
					break;
			}
		}
	}
}
