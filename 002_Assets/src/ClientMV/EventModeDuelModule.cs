/*
 * Client logic for event mode stages, also used for original story stages that are not in the
 * event mode data. On start it builds the stage's sub objectives by reflection and stores them on
 * the scene parameter, shows the stage title, dispatches an initial status and then runs the
 * scenario base start. Every action added afterwards re-checks the sub objectives and dispatches
 * new statuses when any of them changed. On finish, the results of the first three sub objectives
 * become stars, which go to StoryModule or EventModeModule depending on whether the stage is in
 * the event mode data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Melvezo;
using static Melvezo.GameSystem;
using ClientMV.DuelScene;
using ClientMV.Data;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Action;

namespace ClientMV
{
    // 이벤트 모드 클라 로직 
    internal class EventModeDuelModule : ScenarioDuelModule
    {
        public override void StartDuel()
        {
            DuelSceneMainModule mainModule = FindModule<DuelSceneMainModule>();
            // Sub objectives must be on the scene parameter before any action is added, because
            // AddDuelAction reads them right away.
            SetupSubObjectives((EventModeDuelSceneParameter)mainModule.DuelSceneParameter);

            // Event mode stage data is tried first; when that returns null, the story data manager
            // lookup for the same ID is used.
            StageDataBase stageData = (StageDataBase)DB.EventModeDataRepository.GetStageData(Duel.StageID) ?? DB.OriginalStoryDataManager.GetStageDataByID(Duel.StageID);
            var text = DB.LocalizationDataRepository.TranslateText(stageData.TitleKey);
            DuelActionSetObjectiveControllerScript action = new DuelActionSetObjectiveControllerScript(
                Duel.MyPlayerNo, ObjectiveControllerType.StageNumber, text, true);

            AddDuelAction(action);

            // A one-element array of default SubObjectiveResult values is dispatched as the
            // initial status.
            var result = new SubObjectiveResult[1];
            var msg = new ObjectiveController.SetSubObjectiveStatusMessage();
            msg.Results = result;
            msg.Dispatch();

            // The scenario base start runs last, after the title action and the initial status.
            base.StartDuel();
        }

        public override void Finish(Protocol.PVPResult result, Action success, Action failed)
        {
            EventModeModule blitzModule = FindModule<EventModeModule>();
            var finishRecord = Duel.CreateFinishRecord();
            // 원작 스토리 스테이지는 StoryModule 로 시작했으니 (DuelFactory.CreateDuel(OriginalStoryStageData)) StoryModule 로 끝낸다
            StoryModule storyModule = DB.EventModeDataRepository.GetStageData(Duel.StageID) == null ? FindModule<StoryModule>() : null;
            // Only Win and Lose report stars; any other result is sent as a cancel with the finish
            // record.
            if (result == Protocol.PVPResult.Win || result == Protocol.PVPResult.Lose)
            {
                // A loss still sends three stars, all false, because GetStars fills them only on a
                // win.
                List<bool> stars = GetStars(result == Protocol.PVPResult.Win);
                if (storyModule != null)
                    storyModule.Finish(Duel.DuelType, StageDifficulty.Normal, Duel.StageID, finishRecord, stars, success, failed);
                else
                    blitzModule.Finish(Duel.StageID, finishRecord, stars, success, failed);
            }
            else if (storyModule != null)
            {
                storyModule.Cancel(Duel.DuelType, StageDifficulty.Normal, finishRecord, success, failed);
            }
            else
            {
                blitzModule.Cancel(finishRecord, success, failed);
            }
        }

        #region override

        public override void AddDuelAction(IDuelAction duelAction)
        {
            // The base handling runs first, so sub objectives are checked against the Duel state
            // after the action.
            base.AddDuelAction(duelAction);
            // 액션의 결과로 서브 퀘스트가 변경되었는지 체크
            CheckSubObjectives();
        }

        #endregion

        #region Sub Objectives

        private void SetupSubObjectives(EventModeDuelSceneParameter duelSceneParameter)
        {
            // Stages with no sub objective data return early and leave the parameter's sub
            // objectives unchanged.
            if (!DB.SubObjectiveDataRepository.Contains(Duel.StageID))
            {
                return;
            }

            var check = new List<SubObjectiveBase>();
            SubObjectiveData[] list = DB.SubObjectiveDataRepository.GetDatas(Duel.StageID);
            foreach (SubObjectiveData data in list)
            {
                // The class is found by name, as the Type enum's name appended to
                // SubObjectiveBase's namespace; for example, a value X resolves to that namespace
                // plus ".X". With throwOnError true, GetType throws if no such type is found, and
                // the constructor must accept the sub objective ID and the GetValues result.
                string className = $"{typeof(SubObjectiveBase).Namespace}.{data.Type.ToString()}";
                Type type = Type.GetType(className, true);
                var obj = (SubObjectiveBase)Activator.CreateInstance(type, data.SubObjectiveID, data.GetValues());
                check.Add(obj);
            }

            duelSceneParameter.SetSubObjectives(check.ToArray());
        }

        private void CheckSubObjectives()
        {
            DuelSceneMainModule mainModule = FindModule<DuelSceneMainModule>();
            var param = (EventModeDuelSceneParameter)mainModule.DuelSceneParameter;
            SubObjectiveBase[] subs = param.SubObjectives;

            bool dirty = false;
            foreach (var sub in subs)
            {
                // Uses |= rather than || so that every sub objective's Check still runs after one
                // reports a change.
                dirty |= sub.Check(Duel);
            }

            if (dirty)
            {
                // Results are collected left to right up to and including the first one that is
                // not Success; for example, Success, X, Success with X not Success dispatches only
                // Success, X.
                var result = new List<SubObjectiveResult>(subs.Length);
                foreach (var sub in subs)
                {
                    result.Add(sub.Result);
                    if (sub.Result != SubObjectiveResult.Success)
                    {
                        // 완료는 왼쪽에서 오른쪽으로만 가능 하도록 처리
                        break;
                    }
                }

                var msg = new ObjectiveController.SetSubObjectiveStatusMessage();
                msg.Results = result.ToArray();
                msg.Dispatch();
            }
        }

        #endregion

        #region Stars

        /// <summary>
        /// Always returns three flags. On a win, flag i is true when sub objective i succeeded, and
        /// flags beyond the objective count stay false, so two objectives give at most [true, true,
        /// false].
        /// </summary>
        private List<bool> GetStars(bool isWin)
        {
            List<bool> stars = new List<bool>
            {
                false,
                false,
                false
            };

            if (isWin)
            {
                DuelSceneMainModule mainModule = FindModule<DuelSceneMainModule>();
                var param = (EventModeDuelSceneParameter)mainModule.DuelSceneParameter;
                SubObjectiveBase[] list = param.SubObjectives;
                for (int i = 0; i < Math.Min(stars.Count, list.Length); ++i)
                {
                    stars[i] = list[i].Result == SubObjectiveResult.Success;
                }
            }

            return stars;
        }

        #endregion
    }
}
