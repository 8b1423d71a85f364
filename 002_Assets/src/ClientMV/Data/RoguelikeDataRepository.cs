/*
 * Roguelike stages and power-ups are loaded from plain JSON bundles once, in the constructor. When
 * a file is missing, an empty collection takes its place, so a collection query never returns
 * null. Stages are looked up by ID or filtered by their map event type.
 */
using System.Collections.Generic;
using IxmeZa;
using ClientMV.Roguelike;

namespace ClientMV.Data
{
    // 로그라이크 모드의 대전 스테이지 (Data/RoguelikeStageData, 스테이지 ID 별)와 파워업 (Data/RoguelikePowerUpData)
    public class RoguelikeDataRepository
    {
        private const string STAGE_DATA_PATH = "Data/RoguelikeStageData";
        private const string POWER_UP_DATA_PATH = "Data/RoguelikePowerUpData";

        private readonly Dictionary<int, RoguelikeStageData> stageDataTable;
        private readonly List<PowerUpData> powerUpDataList;

        public RoguelikeDataRepository()
        {
            stageDataTable = BundleResources.LoadJson<Dictionary<int, RoguelikeStageData>>(STAGE_DATA_PATH, new StageDataConverter()) ?? new Dictionary<int, RoguelikeStageData>();
            powerUpDataList = BundleResources.LoadJson<List<PowerUpData>>(POWER_UP_DATA_PATH) ?? new List<PowerUpData>();
        }

        public RoguelikeStageData GetStageData(int stageID)
        {
            RoguelikeStageData stageData;
            // An unknown ID returns null rather than throwing.
            if (stageDataTable.TryGetValue(stageID, out stageData))
                return stageData;
            return null;
        }

        // 지도의 대전 칸(일반, 중간 보스, 최종 보스)에 놓을 스테이지들
        public List<RoguelikeStageData> GetStageDataList(RoguelikeEventType eventType)
        {
            var list = new List<RoguelikeStageData>();
            // Each call scans every stage and returns matches in dictionary order; an event type
            // with no stages gives an empty list.
            foreach (var stageData in stageDataTable.Values)
            {
                if (stageData.EventType == eventType)
                    list.Add(stageData);
            }
            return list;
        }

        public List<PowerUpData> GetAllPowerUpDataList()
        {
            // A new list is built on each call, so callers can shuffle or remove entries; the
            // PowerUpData objects themselves are shared.
            return new List<PowerUpData>(powerUpDataList);
        }
    }
}
