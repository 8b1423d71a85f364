/*
 * Runs story duels (campaign stages, special missions and trials). Before the duel it queues a
 * stage-number label that matches the scene parameter's type, runs the scenario's pre-start
 * instructions, then queues the start action. In special missions it builds sub-objectives by
 * reflection, checks them again after every queued action, and sends status updates to the
 * objective display. At the end it passes the result to StoryModule as either a finish or a
 * cancel, with up to three sub-objective success flags.
 */
using System;
using System.Collections.Generic;
using Melvezo;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Action;
using EvtaRel.Duel.Scenario;
using ClientMV.Protocol;
using ClientMV.DuelScene;
using ClientMV.Data;
using ClientMV.Presentation;
using ClientMV.UI.Modal;
using DuelType = EvtaRel.Duel.DuelType;

namespace ClientMV {
    using static ClientMV.Data.DB;
    internal class StoryDuelModule : ScenarioDuelModule {
    
        public StoryDuelModule() {}

        /// <summary>
        /// Each case casts with as and skips its label when the parameter is of another type; the
        /// start action is still queued.
        /// </summary>
        public override void StartDuel() {
            DuelSceneMainModule duelSceneMainModule = GameSystem.FindModule<DuelSceneMainModule>();
            DuelSceneParameter ddp = duelSceneMainModule.DuelSceneParameter;
            switch (Duel.DuelType) {
                case DuelType.CampaignStage:
                    //StageData を表示
                    CampaignDuelSceneParameter cddp = ddp as CampaignDuelSceneParameter;
                    if (cddp != null)
                    {
                        CampaignStageData stageData = cddp.StageData;
                        int chapterID = CampaignStageDataManager.GetChapterNumByStageID(stageData.ID);//数値でチャプター番号を見つける
                        // The label is the chapter and stage number joined by a dash, e.g. chapter
                        // 3 with stage Number 4 gives "3-4".
                        DuelActionSetObjectiveControllerScript stageNumberScript =
                            new DuelActionSetObjectiveControllerScript(
                                Duel.MyPlayerNo,
                                ObjectiveControllerType.StageNumber,
                                $"{chapterID}-{stageData.Number}",
                                true);
                        AddDuelAction(stageNumberScript);
                    }
                    break;
                case DuelType.SpecialMission:
                    //MissionData を表示
                    SpecialMissionDuelSceneParameter smddp = ddp as SpecialMissionDuelSceneParameter;
                    if (smddp != null) {
                        // Sub-objectives must exist before the label is queued, because the
                        // AddDuelAction override checks them on every call in a special mission.
                        SpecialMissionData missionData = smddp.MissionData;
                        //サブ目標の生成
                        SetupSubObjectives(smddp);
                        //ステージ番号の表示
                        int chapterID = SpecialMissionDataManager.GetChapterNumberByID(missionData.ID); //数値でチャプター番号を見つける
                        int number = SpecialMissionDataManager.GetStageOrderByID(missionData.ID); //数値でステージ番号を見つける 
                        DuelActionSetObjectiveControllerScript stageNumberScript =
                            new DuelActionSetObjectiveControllerScript(
                                Duel.MyPlayerNo,
                                ObjectiveControllerType.StageNumber,
                                $"{chapterID}-{number}",
                                true);
                        AddDuelAction(stageNumberScript);
                    }
                    break;
                case DuelType.Trial:
                    //OperationData を表示
                    OperationDuelSceneParameter odp = ddp as OperationDuelSceneParameter;
                    if (odp != null)
                    {
                        var operationData = odp.StageData;
                        // Trials show only the stage Number, padded to two digits, e.g. 7 becomes
                        // "07".
                        DuelActionSetObjectiveControllerScript operationNumberScript =
                            new DuelActionSetObjectiveControllerScript(
                                Duel.MyPlayerNo,
                                ObjectiveControllerType.StageNumber,
                                $"{operationData.Number:D2}",
                                true);
                        AddDuelAction(operationNumberScript);
                    }
                    break;
            }
            // Instructions run in list order, after the label and before AddStartDuelAction.
            if (Scenario != null) {
                foreach (Instruction i in Scenario.beforeStartDuelInsctruction) {
                    ProcessInstruction(i);
                }
            }
            AddStartDuelAction();
        }

        /// <summary>
        /// Only special missions push sub-quest flags, and the flags stay false unless the player
        /// won. Win and Lose go to StoryModule.Finish, and any other result goes to Cancel.
        /// </summary>
        public override void Finish(PVPResult clientResult, Action success, Action failed) {
            Trace.Info("StageEnd");
            StoryModule storyModule = GameSystem.FindModule<StoryModule>();
            // There are always three slots. With two sub-objectives, slots 0 and 1 are filled and
            // slot 2 stays false; a fourth or later sub-objective is ignored.
            List<bool> isSuccessSubQuests = new List<bool> { false, false, false };
            if (Duel.DuelType == DuelType.SpecialMission) {
                if (clientResult == PVPResult.Win) {
                    //サブミッションデータの作成
                    DuelSceneMainModule duelSceneMainModule = GameSystem.FindModule<DuelSceneMainModule>();
                    // This is a direct cast, unlike in StartDuel, so a parameter of another type
                    // throws here.
                    SpecialMissionDuelSceneParameter ddp = (SpecialMissionDuelSceneParameter) duelSceneMainModule.DuelSceneParameter;
                    SubObjectiveBase[] subObjectives = ddp.SubObjectives;
                    for (int i = 0; i < System.Math.Min(isSuccessSubQuests.Count, subObjectives.Length); ++i) {
                        isSuccessSubQuests[i] = subObjectives[i].Result == SubObjectiveResult.Success;
                    }
                }
                storyModule.PushSubQuest(Duel.StageID, isSuccessSubQuests);
            }
            DuelFinishRecord duelFinishRecord = Duel.CreateFinishRecord();
            if (clientResult == PVPResult.Win || clientResult == PVPResult.Lose) {
                // Both branches look up the difficulty by StageID through
                // SpecialMissionDataManager, whatever the duel type.
                StageDifficulty stageDifficulty = SpecialMissionDataManager.GetStageDifficultyByID(Duel.StageID);
                storyModule.Finish(
                    Duel.DuelType,
                    stageDifficulty,
                    Duel.StageID,
                    duelFinishRecord,
                    isSuccessSubQuests,
                    success,
                    () => {
                        failed();
                        Trace.Error("StoryModule.FinishStory() is Failed");
                    }
                );
            } else { // Draw -> cancel
                StageDifficulty stageDifficulty = SpecialMissionDataManager.GetStageDifficultyByID(Duel.StageID);
                  storyModule.Cancel(
                      Duel.DuelType,
                      stageDifficulty,
                      duelFinishRecord,
                      success,
                      () => {
                          failed();
                          Trace.Error("StoryModule.CancelStory() is Failed");
                      }
                  );
            }
        }

        //シナリオの開始ポップアップ (ShowMissionStartPopup): キャンペーンステージの開始ポップアップを開く。確認でデュエルが始まる
        [Handler]
        private void OnHandle(ShowMissionStartPopupMessage msg) {
            if (Duel.DuelType == DuelType.CampaignStage) {
                new ModalModule.OpenCampaignStartMessage { StageID = Duel.StageID }.Dispatch();
            }
        }

        /// <summary>
        /// During a special mission, every queued action is followed by a sub-objective check,
        /// including the stage label queued by StartDuel. The check runs after the base call.
        /// </summary>
        public override void AddDuelAction(IDuelAction duelAction) {
            base.AddDuelAction(duelAction);
            //サブミッションの判定
            if (Duel.DuelType == DuelType.SpecialMission) {
                CheckSubObjectives();
            }
        }

        /// <summary>
        /// Builds one objective per data row for the stage, in row order, and Finish maps its flags
        /// by that index. For example, a Type of DefeatOpponentLeader resolves to
        /// ClientMV.DefeatOpponentLeader, which is built with the ID and the string values.
        /// </summary>
        private void SetupSubObjectives(SpecialMissionDuelSceneParameter duelSceneParameter) {
            List<SubObjectiveBase> list = new List<SubObjectiveBase>();
            SubObjectiveData[] datas = SubObjectiveDataRepository.GetDatas(Duel.StageID);
            foreach (var data in datas) {
                string typeName = $"{typeof(SubObjectiveBase).Namespace}.{data.Type}";
                // throwOnError is true, so an unknown Type name throws instead of returning null.
                Type type = Type.GetType(typeName, true);
                SubObjectiveBase objective = (SubObjectiveBase) Activator.CreateInstance(type, data.SubObjectiveID, data.GetValues());
                list.Add(objective);
            }
            duelSceneParameter.SetSubObjectives(list.ToArray());
        }

        private void CheckSubObjectives() {
            DuelSceneMainModule duelSceneMainModule = GameSystem.FindModule<DuelSceneMainModule>();
            SpecialMissionDuelSceneParameter ddp = (SpecialMissionDuelSceneParameter) duelSceneMainModule.DuelSceneParameter;
            SubObjectiveBase[] subObjectives = ddp.SubObjectives;
            bool isAnythingChanged = false;
            foreach (SubObjectiveBase subObjective in subObjectives) {
                // The non-short-circuit |= runs Check on every objective, so each one updates even
                // after an earlier one has changed.
                isAnythingChanged |= subObjective.Check(Duel);
            }
            // The full array is sent, in objective order, only when at least one result was
            // decided on this pass.
            if (isAnythingChanged) {
                List<SubObjectiveResult> resultList = new List<SubObjectiveResult>(subObjectives.Length);
                foreach (SubObjectiveBase subObjective in subObjectives) {
                    resultList.Add(subObjective.Result);
                }
                new ObjectiveController.SetSubObjectiveStatusMessage {
                    Results = resultList.ToArray(),
                }.Dispatch(null);
            }
        }
    }
}
