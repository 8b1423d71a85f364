/*
 * Loads campaign stage and stage-group tables from encoded JSON, links each stage to the next
 * higher ID, and attaches stages to the groups whose range covers them. It then drops every
 * chapter whose CampaignN feature flag is not Enable. Progress comes from the user's story
 * history, or from JoinBattleLineModule's cleared IDs during the tutorial, and is written into
 * each stage's ClearData.State. When GameSystem is initialized, the manager registers for
 * "update_story" and reloads progress whenever a table update includes the "story" key.
 */
using EvtaRel.Duel;
using Melvezo;
using IxmeZa;
using SELRINOR.Network;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ClientMV.Data
{
    public class CampaignStageDataManager
    {
        private readonly string stageDataPath = "Data/CampaignStageData";
        /// <summary>
        /// Keyed by stage ID; the constructor removes entries for disabled chapters from it.
        /// </summary>
        public Dictionary<int, CampaignStageData> stageDataTable;

        private readonly string stageGroupDataPath = "Data/CampaignStageGroupData";
        /// <summary>
        /// Keyed by page number, which GetStageGroupData and IsReachableStageGroupData use as the
        /// lookup key.
        /// </summary>
        private Dictionary<int, CampaignStageGroupData> stageGroupDataTable;
        //---------------------------------------------------------------------
        public CampaignStageDataManager()
        {
            // Groups must load after stages, because LoadStageGroupData copies stage references
            // out of stageDataTable.
            LoadStageData();
            LoadStageGroupData();

            // 언어가 완성되지 않았으면 챕터를 로드하지 않기 위해서 지운다.
            foreach (var item in stageDataTable.Reverse())
            {
                // Enumerable.Reverse buffers the entries before yielding them, so removing keys
                // inside the loop is allowed. Stages are filtered before groups because the
                // chapter lookup needs the groups still present. A stage that no group covers
                // makes this call throw.
                var chapter = GetChapterNumByStageID(item.Value.ID);

                // A stage in chapter 3 stays only when the feature "Campaign3" is Enable.
                bool isExist = FeatureMatrix.Get($"Campaign{chapter}") == FeatureOption.Enable;
                if (false == isExist)
                    stageDataTable.Remove(item.Key);
            }

            foreach (var item in stageGroupDataTable.Reverse())
            {
                var chapter = item.Value.ChapterNum;

                bool isExist = FeatureMatrix.Get($"Campaign{chapter}") == FeatureOption.Enable;
                if (false == isExist)
                    stageGroupDataTable.Remove(item.Key);
            }

            // Without an initialized GameSystem the manager still serves data but never receives
            // story updates.
            if (false == GameSystem.IsInitialized)
                return;

            GameSystem.RegisterObject(this, "update_story");
        }
        //---------------------------------------------------------------------
        public void LoadStageData()
        {
            // Loads only once, so later calls keep the existing, already filtered table.
            if (null != stageDataTable)
                return;

            stageDataTable = IxmeZa.BundleResources.LoadEncodedJson<Dictionary<int, CampaignStageData>>(stageDataPath, new StageDataConverter());

            // Sorting the keys gives each stage the next higher ID. Keys 101, 102 and 110 link 101
            // to 102 and 102 to 110, and 110 keeps a null NextStageID.
            List<int> temp = stageDataTable.Keys.ToList();
            temp.Sort();
            for(int i = 0; i < temp.Count - 1; ++i)
            {
                stageDataTable[temp[i]].SetNextStageID(temp[i + 1]);
            }
        }
        //---------------------------------------------------------------------
        public void LoadStageGroupData()
        {
            if (stageGroupDataTable != null)
                return;

            stageGroupDataTable = IxmeZa.BundleResources.LoadEncodedJson<Dictionary<int, CampaignStageGroupData>>(stageGroupDataPath);

            foreach (var item in stageGroupDataTable)
            {
                CampaignStageGroupData stageGroupData = item.Value;
                stageGroupData.Stages = new List<CampaignStageData>();
                // Walks every integer in the inclusive range and keeps only IDs present in the
                // table, so numbering gaps are skipped and stages are added in ascending order.
                for (int id = stageGroupData.StageIDFrom; id <= stageGroupData.StageIDTo; ++id)
                {
                    if (stageDataTable.ContainsKey(id))
                        stageGroupData.Stages.Add(stageDataTable[id]);
                }
            }
        }
        //---------------------------------------------------------------------
        public void LoadProgress()
        {
            // In the tutorial, only the listed stages are set to Cleared with a fresh
            // StageClearData(1), and other stages keep their current ClearData.
            if (JoinBattleLineModule.IsTutorial)
            {
                var joinMode = GameSystem.FindModule<JoinBattleLineModule>();

                foreach (int stageID in joinMode.GetClearedCampaignStageIDs())
                {
                    stageDataTable[stageID].ClearData = new StageClearData(1);
                    stageDataTable[stageID].ClearData.State = StageState.Cleared;
                }

                // The stage chosen by GetSucceedingStageID becomes ToClear. The indexer throws if
                // that ID is not in the table, for example 0 from an empty table.
                int succeedingStageID = GetSucceedingStageID();
                stageDataTable[succeedingStageID].ClearData.State = StageState.ToClear;

                return;
            }

            int stageIdWhichClearedLast = 0;
            // The query's LastID is used as the last cleared stage ID.
            var storyHistoryDoc = new StoryHistoryModule.GetMaxFinishedQuery(DuelType.CampaignStage, StageDifficulty.Normal);

            if (storyHistoryDoc.Query())
                stageIdWhichClearedLast = storyHistoryDoc.LastID;
            else
            {
                // With no history, every stage is reset and the first entry in dictionary order,
                // which is not necessarily the lowest ID, becomes ToClear.
                ResetProgress();
                var firstStageData = stageDataTable.First().Value;
                firstStageData.ClearData.State = StageState.ToClear;
                return;
            }

            bool toClearFlag = false;
            // Last cleared 103 with stages 101 to 106 gives Cleared for 101 to 103, ToClear for
            // 104, and NotCleared for 105 and 106. The ToClear stage is the first higher ID met in
            // dictionary order.
            foreach (KeyValuePair<int, CampaignStageData> data in stageDataTable)
            {
                if (data.Value.ID <= stageIdWhichClearedLast)
                    data.Value.ClearData.State = StageState.Cleared;
                else
                {
                    if (false == toClearFlag)
                    {
                        data.Value.ClearData.State = StageState.ToClear;
                        toClearFlag = true;
                    }
                    else
                        data.Value.ClearData.State = StageState.NotCleared;
                }
            }
        }
        //---------------------------------------------------------------------
        public void ResetProgress()
        {
            // Does nothing before the stage table is loaded.
            if (null == stageDataTable)
                return;

            foreach (KeyValuePair<int, CampaignStageData> data in stageDataTable)
            {
                var clearData = data.Value.ClearData;
                clearData.ClearCount = 0;
                clearData.State = StageState.NotCleared;
            }
        }
        //---------------------------------------------------------------------
        public CampaignStageData GetStageDataByID(int id)
        {
            // Throws KeyNotFoundException for an unknown ID; ContainsStageData can check first.
            return this.stageDataTable[id];
        }
        //---------------------------------------------------------------------
        public bool ContainsStageData(int stageID)
        {
            return stageDataTable.ContainsKey(stageID);
        }
        //---------------------------------------------------------------------
        public bool IsStageCleared(int id)
        {
            return stageDataTable.ContainsKey(id) && stageDataTable[id].ClearData.State == StageState.Cleared;
        }
        //---------------------------------------------------------------------
        public int GetSucceedingStageID()
        {
            int result = 0;
            foreach (var pair in stageDataTable)
            {
                var stageData = pair.Value as CampaignStageData;

                // Returns the first stage, in dictionary order, whose state has a non-zero value.
                // If there is none, it returns the last stage visited, or 0 for an empty table.
                if ((int)stageData.ClearData.State != 0)
                {
                    return stageData.ID;
                }
                result = stageData.ID;
            }

            return result;
        }
        //---------------------------------------------------------------------
        public int GetFirstStageID()
        {
            // Sorts by ID, unlike the dictionary-order scans; First and Last throw on an empty
            // table.
            return stageDataTable.Values.OrderBy(x => x.ID).First().ID;
        }
        //---------------------------------------------------------------------
        public int GetLastStageID()
        {
            return stageDataTable.Values.OrderBy(x => x.ID).Last().ID;
        }
        //---------------------------------------------------------------------
        public int GetChapterNumByStageID(int stageID)
        {
            // Throws InvalidOperationException when no group covers the stage.
            var stageGroupData = GetStageGroupDataByStageID(stageID);
            return stageGroupData.ChapterNum;
        }
        //---------------------------------------------------------------------
        public CampaignStageGroupData GetStageGroupData(int pageNo)
        {
            return stageGroupDataTable[pageNo];
        }
        //---------------------------------------------------------------------
        public CampaignStageGroupData GetStageGroupDataByStageID(int stageID)
        {
            foreach (var pair in stageGroupDataTable)
            {
                // The first group in dictionary order whose inclusive range holds the ID wins, so
                // overlapping ranges resolve to that group.
                if (pair.Value.Contains(stageID))
                    return pair.Value;
            }
            throw new InvalidOperationException($"StageID {stageID}를 포함하는 StageGroupData가 없습니다.");
        }
        //---------------------------------------------------------------------
        public bool IsReachableStageGroupData(int pageNo)
        {
            CampaignStageGroupData stageGroupData;
            if (stageGroupDataTable.TryGetValue(pageNo, out stageGroupData))
            {
                // A page is reachable when its Page is at or before the page of the succeeding
                // stage, so a succeeding stage on page 3 opens pages 1 to 3. An unknown page
                // number gives false.
                int succeedStageID = GetSucceedingStageID();
                var succeedingStageGroupData = GetStageGroupDataByStageID(succeedStageID);
                return stageGroupData.Page <= succeedingStageGroupData.Page;
            }

            return false;
        }
        //---------------------------------------------------------------------

        public StageState GetStageClearStateFromUserDocument(int stageId)
        {
            // Reads the user's story history directly instead of the cached ClearData states; an
            // unknown stage is NotCleared.
            if (false == ContainsStageData(stageId))
                return StageState.NotCleared;

            // -1 means no cleared stage is known.
            int stageIdWhichClearedLast = -1;
            // 캠페인은 이제 유저 문사의 스토리 포히스토리를 사용함
            var storyHistoryDoc = new StoryHistoryModule.GetMaxFinishedQuery(DuelType.CampaignStage, StageDifficulty.Normal);
            if (storyHistoryDoc.Query())
                stageIdWhichClearedLast = storyHistoryDoc.LastID;
            else
            {
                // 튜토리얼은 캠페인의 1-1부터 시작하지 않고 55-412부터 시작하므로 JoinBattleLineModule의 튜토리얼 관련 정보가 저장되었는지에 따라 정보를 가져올수 있습니다. 
                if (JoinBattleLineModule.IsTutorial)
                {
                    var joinMode = GameSystem.FindModule<JoinBattleLineModule>();
                    var clearedIds = joinMode.GetClearedCampaignStageIDs();
                    // With no story history during the tutorial, the last entry of the cleared
                    // list counts as the last cleared stage.
                    if (false == Melvezo.ArrayExtMethod.IsNullOrEmpty(clearedIds))
                        stageIdWhichClearedLast = clearedIds.Last();
                }
            }

            // When nothing is known as cleared, only the lowest stage ID in the table is ToClear
            // and every other stage is NotCleared.
            if (stageIdWhichClearedLast != -1)
            {
                // A last cleared ID that is no longer in the table, such as one from a filtered
                // chapter, makes every stage report NotCleared.
                if (false == ContainsStageData(stageIdWhichClearedLast))
                    return StageState.NotCleared;

                var stage = this.stageDataTable[stageIdWhichClearedLast];

                // Any ID at or below the last cleared one counts as Cleared, gaps included.
                if (stageId <= stageIdWhichClearedLast)
                    return StageState.Cleared;

                // Only the direct successor set in LoadStageData is ToClear. Last cleared 103 with
                // next 104 makes 104 ToClear and 105 NotCleared.
                if (stage.NextStageID == stageId && stage.NextStageID.HasValue)
                    return StageState.ToClear;
            }
            else if (stageDataTable.OrderBy(key => key.Key).First().Key == stageId)
                return StageState.ToClear;

            return StageState.NotCleared;
        }
        //---------------------------------------------------------------------
        [Handler("update_story")]
        void OnHandler(ServerDataModule.TableUpdated msg)
        {
            // Progress is reloaded only when the update carries a "story" change, which rewrites
            // stage states from the current history.
            if (msg.Changes.ContainsKey("story"))
                LoadProgress();
        }
    }

}
