/*
 * Scene module for the special mission screen. When registered, it works out which difficulty and
 * chapter page to open, sends the UI initialize message, and pushes a history entry whose back
 * action returns to the main menu. The starting page comes from the most recently played stage
 * across both difficulties. With no play record, it comes from the stored unlock values checked
 * against the highest finished stage. Its handlers start a duel for a requested stage and, after
 * an unlock check, show the mission start modal and register it in state history so it can be
 * shown again.
 */
using EvtaRel.Duel;
using UnityEngine;
using Melvezo;
using Sirenix.Utilities;
using ClientMV.Data;
using ClientMV.UI.SpecialMission;

namespace ClientMV
{    
    using static ClientMV.Data.DB;
    public class SpecialMissionSceneModule : Module
    {
        public override void OnRegistered()
        {
            var pageOnLoad = StageDifficulty.Normal;
            var chapterNum = 0;
            var lastPlayedStage = GetLastPlayedStage();
            // A value of -1 from GetLastPlayedStage means no stage was played on either
            // difficulty. Chapter numbers are one-based, so subtracting 1 gives the zero-based
            // page index; for example, a stage in chapter 3 opens page 2.
            if (lastPlayedStage != -1)
            {
                pageOnLoad = SpecialMissionDataManager.GetStageDifficultyByID(lastPlayedStage);
                chapterNum = SpecialMissionDataManager.GetChapterNumberByID(lastPlayedStage) - 1;
            }
            else
            {
                var pp = FindModule<PlayerPrefsModule>();
                if (pp != null)
                {
                    var normalModeUnlock = pp.GetSpecialMissionUnlock();
                    var hardModeUnlock = pp.GetSpecialMissionHardUnlock();

                    StoryHistoryModule.GetMaxFinishedQuery query = null;
                    
                    // 쿼리 조건을 채울 스테이지 ID
                    var stageId = 0;
                    var diffCondition = (StageDifficulty?)null;
                    
                    // 해금 스테이지가 있다면 다음 스테이지를 클리어해야 하므로 다음 스테이지를 얻어야 하고,
                    // 해금 스테이지가 없다면 별도 처리
                    if (normalModeUnlock != null && normalModeUnlock != 1)
                    {
                        query = new StoryHistoryModule.GetMaxFinishedQuery(DuelType.SpecialMission,
                            StageDifficulty.Normal);
                        
                        diffCondition = StageDifficulty.Normal;
                        stageId = normalModeUnlock.Value;
                    }
                    else if (hardModeUnlock != null)
                    {
                        query = new StoryHistoryModule.GetMaxFinishedQuery(DuelType.SpecialMission,
                            StageDifficulty.Hard);
                        
                        diffCondition = StageDifficulty.Hard;
                        stageId = hardModeUnlock.Value;
                    }
                    
                    // 노멀 모드의 첫 스테이지가 클리어되지 않은 경우, Query는 DB에서 실패한다
                    if (query != null)
                    {
                        if (query.Query(null))
                        {
                            var chapter = SpecialMissionDataManager.GetChapterNumberByID(query.LastID);
                            var lastStage = SpecialMissionDataManager.GetLastStageIdInChapter(chapter);
                            // The unlocked page opens only when the highest finished stage is the
                            // last stage of the chapter just before the unlock value. For example,
                            // an unlock value of 3 with the last stage of chapter 2 finished gives
                            // page 2 at that difficulty; otherwise the defaults stay.
                            if (query.LastID == lastStage && chapter == stageId - 1)
                            {
                                chapterNum = stageId - 1;
                                pageOnLoad = diffCondition.Value;
                            }
                        }
                        // 쿼리가 실패했다면, 하드모드를 열어야 하는 시점을 조건을 탐색한다
                        else if (hardModeUnlock != null)
                        {
                            // When the query fails, Hard page 0 opens only if the Hard path was
                            // taken with an unlock value of 1.
                            if (diffCondition == StageDifficulty.Hard 
                                && diffCondition != null
                                && stageId == 1)
                            {
                                chapterNum = stageId - 1;
                                pageOnLoad = diffCondition.Value;
                            }
                        }
                    }
                }
            }
            
            // Page is the zero-based chapter index worked out above, and Difficulty is the chosen
            // tab.
            var message = new SpecialMissionUI.SpecialMissionUIInitialize();
            message.ChapterDataListTable = SpecialMissionDataManager.GetChapterDataListDataTable();    
            message.Page = chapterNum;
            message.Difficulty = pageOnLoad;
            message.Dispatch();

            new ClientMV.UI.UIHistoryModule.PushHistory
            {
                Name = "SpecialMission", NameKey = "Text/UIHistory/UIHistoryData/Name/SpecialMission",
                OnBack = () => GameSystem.Dispatcher.Dispatch(new MVStateModule.SwitchToState(MVStateModule.State.MainMenu))
            }.Dispatch();
        }

        [Handler]
        void OnHandle(SpecialMissionMessage.RequestSpecialMissionStart msg)
        {
            // Looks up the stage row by ID and hands it to DuelFactory to create the duel.
            var stage = SpecialMissionDataManager.MissionDataTable[msg.StageID];

            ClientMV.DuelScene.DuelFactory.CreateDuel(stage);

        }

        /// <summary>
        /// 의상던전 선택 시 해당 의상던전을 플레이할 수 있는 상황인지 판단해서 모달창을 띄우기 위한 메시지
        /// </summary>
        [Handler]
        void OnHandle(SpecialMissionMessage.ShowSpecialMissionPopUp msg)
        {
            var unlockProgressQuery = new UnlockMessage.IsAvailableProgressQuery(msg.StageID.ToString(), true);
            
            // If the unlock query itself fails, the popup is still shown; only a successful query
            // reporting the stage unavailable stops it.
            if(unlockProgressQuery.Query(null))
            {
                if (!unlockProgressQuery.IsAvailable)
                {
                    return;
                }
            }
            
            var mission = SpecialMissionDataManager.MissionDataTable[msg.StageID];
            var chapter = SpecialMissionDataManager.GetChapterNumberByID(msg.StageID);

            void Show()
            {
                ClientMV.UI.Modal.ModalModule.OpenMissionStartMessage message = new ClientMV.UI.Modal.ModalModule.OpenMissionStartMessage();
                message.TitleKey = mission.TitleKey;
                message.DescKey = mission.CommentKey;
                message.PageNum = chapter;
                message.StageID = mission.ID;
                message.StageNum = mission.Number;
                message.Leader = mission.OpponentLeader;
                // Closing the modal pops the history entry added below, while confirming clears
                // the whole history.
                message.OnClose = () => GameSystem.Dispatcher.Dispatch(new MVStateModule.PopHistory());
                message.OnConfirm = () =>
                {
                    GameSystem.Dispatcher.Dispatch(new MVStateModule.ClearHistory());
                };
                message.Dispatch();
            }
            // Show is stored in an AddHistory entry named Popup so the state history can run it
            // again, and it is then called once to open the modal now.
            var showHistory = new System.Action(Show);
            new MVStateModule.AddHistory
            {
                Name = "Popup",
                Action = showHistory
            }.Dispatch();
            showHistory();

        }
        
        private int GetLastPlayedStage()
        {
            var stageId = -1;
            
            var lastPlayedHardQ = new StoryHistoryModule.GetLastPlayedQuery(
                DuelType.SpecialMission, StageDifficulty.Hard);
            var lastPlayedNormalQ = new StoryHistoryModule.GetLastPlayedQuery(
                DuelType.SpecialMission, StageDifficulty.Normal);
            
            bool hardExists = lastPlayedHardQ.Query(null);
            bool normalExists = lastPlayedNormalQ.Query(null);
            
            // 두 난이도에 모두 최종 플레이 기록이 있으면 보다 최근의 기록을 가져온다
            if (hardExists && normalExists)
            {
                // When both difficulties have a record, the newer LastUpdatedTime wins; equal
                // times go to Normal.
                if (lastPlayedHardQ.LastUpdatedTime.CompareTo(lastPlayedNormalQ.LastUpdatedTime) <= 0)
                    stageId = lastPlayedNormalQ.LastID;
                else
                    stageId = lastPlayedHardQ.LastID;
            }
            // 두 난이도 중 한 난이도에만 최종 플레이 기록이 있으면 그 기록을 가져온다
            else if (hardExists)
                stageId = lastPlayedHardQ.LastID;
            else if (normalExists)
                stageId = lastPlayedNormalQ.LastID;
            
            return stageId;
        }
    }
}
