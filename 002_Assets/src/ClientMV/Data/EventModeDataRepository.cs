/*
 * Event-mode stages, stage groups and banner decorations are loaded from encoded JSON once, in the
 * constructor, and linked together. Each group takes its dictionary key as its Id and stamps that
 * key onto every listed stage it can find. LoadProgress later overlays per-stage clear counts from
 * the server user record, so it has to run after that user data exists and again whenever it
 * changes. Next and last stage are found by scanning all stages in the same group and comparing
 * numeric IDs, not by the order of a group's StageIdList.
 */
using System;
using System.Collections.Generic;
using IxmeZa;

namespace ClientMV.Data
{
    // 이벤트 모드 스테이지 (Data/EventModeStageData, 스테이지 ID 400000 번대)
    public class EventModeDataRepository
    {
        private const string STAGE_DATA_PATH = "Data/EventModeStageData";

        private const string STAGE_GROUP_DATA_PATH = "Data/EventModeStageGroupData";
        private const string DECORATION_DATA_PATH = "Data/EventModeDecorationData";

        /// <summary>
        /// This table is keyed by stage ID. Every stage query and the group-linking step read it,
        /// which is why the constructor loads it first.
        /// </summary>
        private readonly Dictionary<int, EventModeStageData> stageDataTable;
        private readonly Dictionary<string, EventModeStageGroupData> stageGroupDataTable;
        /// <summary>
        /// It is initialised inline so that it is empty, not null, when the decoration file is
        /// absent.
        /// </summary>
        private readonly Dictionary<string, EventModeDecorationData> decorationDataTable = new Dictionary<string, EventModeDecorationData>();

        public EventModeDataRepository()
        {
            // The stages are loaded before the groups because the linking loop below looks each
            // stage up through GetStageData.
            stageDataTable = BundleResources.LoadEncodedJson<Dictionary<int, EventModeStageData>>(STAGE_DATA_PATH, new StageDataConverter());

            // 묶음마다 Id 를 채우고, 묶음에 든 스테이지에 묶음 Id 를 알려 줍니다
            stageGroupDataTable = BundleResources.LoadEncodedJson<Dictionary<string, EventModeStageGroupData>>(STAGE_GROUP_DATA_PATH) ?? new Dictionary<string, EventModeStageGroupData>();
            // A missing group file gives an empty table. In that case no stage receives a group
            // Id, and the group queries find nothing.
            foreach (var pair in stageGroupDataTable)
            {
                pair.Value.Id = pair.Key;
                foreach (int stageID in pair.Value.StageIdList)
                {
                    // Stage IDs that a group lists but the stage table lacks are skipped by the
                    // null-conditional call instead of causing a failure.
                    GetStageData(stageID)?.SetStageGroupId(pair.Key);
                }
            }

            // 이벤트 배너에 덧붙이는 장식 그림 (이벤트 Id 별)
            var decorationRawDatas = BundleResources.LoadEncodedJson<List<EventModeDecorationData.RawData>>(DECORATION_DATA_PATH);
            // Without a decoration file the table stays empty, and ContainsDecorationData answers
            // false for every Id.
            if (decorationRawDatas != null)
            {
                foreach (var rawData in decorationRawDatas)
                {
                    // Indexer assignment means a repeated Id keeps the last row instead of
                    // throwing, as Add would.
                    decorationDataTable[rawData.Id] = new EventModeDecorationData(rawData);
                }
            }
        }

        public bool ContainsDecorationData(string id)
        {
            // The null check is needed because Dictionary throws ArgumentNullException on a null
            // key.
            return id != null && decorationDataTable.ContainsKey(id);
        }

        public EventModeDecorationData GetDecorationData(string id)
        {
            EventModeDecorationData decorationData;
            // It uses the same null guard as ContainsDecorationData; an unknown Id returns null.
            if (id != null && decorationDataTable.TryGetValue(id, out decorationData))
                return decorationData;
            return null;
        }

        // 서버의 이벤트 스테이지 기록(EventStageRecord)으로 스테이지마다 깬 횟수와 상태를 다시 채웁니다
        public void LoadProgress()
        {
            // It does nothing when the server module, its user or the stage table is not available
            // yet, which leaves any earlier ClearData in place.
            var serverData = Melvezo.GameSystem.FindModule<SELRINOR.Network.ServerDataModule>();
            if (serverData == null || serverData.User == null || stageDataTable == null)
                return;

            foreach (var stageData in stageDataTable.Values)
            {
                // Records are keyed by the stage ID written as a decimal string; for example,
                // stage 400001 is looked up as "400001".
                var row = serverData.User.EventStageRecord.ReadByKey(stageData.ID.ToString());
                // A stage with no record gets a fresh zero-progress StageClearData, so every
                // stage's ClearData is replaced on each call.
                stageData.ClearData = new StageClearData(row != null ? row.totalProgress : 0);
            }
        }

        public EventModeStageGroupData GetStageGroupData(string stageGroupId)
        {
            EventModeStageGroupData stageGroupData;
            // A null or unknown key returns null instead of throwing.
            if (stageGroupId != null && stageGroupDataTable.TryGetValue(stageGroupId, out stageGroupData))
                return stageGroupData;
            return null;
        }

        // utcNow 에 열려 있는 묶음들
        public List<EventModeStageGroupData> GetVisibleStageGroupDataList(DateTime utcNow)
        {
            var list = new List<EventModeStageGroupData>();
            // The result follows the dictionary's enumeration order and is not sorted, so callers
            // that need a display order must sort it themselves.
            foreach (var stageGroupData in stageGroupDataTable.Values)
            {
                // IsAvailable checks both the UTC window and the weekday set, so a group whose
                // weekday set is empty is never returned.
                if (stageGroupData.IsAvailable(utcNow))
                    list.Add(stageGroupData);
            }
            return list;
        }

        public EventModeStageData GetStageData(int stageID)
        {
            EventModeStageData stageData;
            if (stageDataTable.TryGetValue(stageID, out stageData))
                return stageData;
            return null;
        }

        // 스테이지 그룹의 마지막 스테이지 ID (그룹에 스테이지가 없으면 0)
        public int GetLastStageId(string stageGroupId)
        {
            // It starts at 0, which is also the result when no stage carries this group Id. For
            // example, stages 400001, 400002 and 400005 in the group give 400005.
            int lastStageId = 0;
            foreach (var stageData in stageDataTable.Values)
            {
                if (stageData.StageGroupId == stageGroupId && stageData.ID > lastStageId)
                    lastStageId = stageData.ID;
            }
            return lastStageId;
        }

        // 같은 스테이지 그룹에서 stageID 다음 스테이지 ID (마지막이면 0)
        public int GetNextStageId(int stageID)
        {
            // stageID must be a loaded stage, because its group Id is read from this lookup
            // without a null check.
            var current = GetStageData(stageID);
            int nextStageId = 0;
            foreach (var stageData in stageDataTable.Values)
            {
                // This keeps the smallest ID above stageID within the same group. With 400001,
                // 400002 and 400005 in one group, 400002 gives 400005 and 400005 gives 0.
                if (stageData.StageGroupId == current.StageGroupId && stageData.ID > stageID && (nextStageId == 0 || stageData.ID < nextStageId))
                    nextStageId = stageData.ID;
            }
            return nextStageId;
        }

        public List<int> GetAllStageIdList()
        {
            // It returns a copy of the keys in dictionary order, so callers can change the list
            // without touching the table.
            return new List<int>(stageDataTable.Keys);
        }
    }
}
