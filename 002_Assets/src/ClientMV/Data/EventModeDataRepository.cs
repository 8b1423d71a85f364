using System.Collections.Generic;
using IxmeZa;

namespace ClientMV.Data
{
    // 이벤트 모드 스테이지 (Data/EventModeStageData, 스테이지 ID 400000 번대)
    public class EventModeDataRepository
    {
        private const string STAGE_DATA_PATH = "Data/EventModeStageData";

        private readonly Dictionary<int, EventModeStageData> stageDataTable;

        public EventModeDataRepository()
        {
            stageDataTable = BundleResources.LoadEncodedJson<Dictionary<int, EventModeStageData>>(STAGE_DATA_PATH, new StageDataConverter());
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
            int lastStageId = 0;
            foreach (var stageData in stageDataTable.Values)
            {
                if (stageData.StageGroupId == stageGroupId && stageData.ID > lastStageId)
                    lastStageId = stageData.ID;
            }
            return lastStageId;
        }

        public List<int> GetAllStageIdList()
        {
            return new List<int>(stageDataTable.Keys);
        }
    }
}
