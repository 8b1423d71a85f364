/*
 * Loads the sub-objective table and indexes it two ways: by sub-objective ID as stored, and by
 * stage ID into lists built by PostProcess. Load does nothing once data exists unless forced. A
 * forced reload also rebuilds the stage index.
 */
using IxmeZa;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

namespace ClientMV.Data
{
    public class SubObjectiveDataRepository
    {
        private const string DATA_PATH = "Data/SubQuestData";
        private Dictionary<string, SubObjectiveData> dataTable;
        private Dictionary<int, List<SubObjectiveData>> stageIdMap;

        public SubObjectiveDataRepository()
        {
            this.Load();
        }

        public void Load(bool force = false)
        {
            if (dataTable != null && !force)
            {
                return;
            }

            this.dataTable = BundleResources.LoadEncodedJson<Dictionary<string, SubObjectiveData>>(DATA_PATH);
            this.PostProcess();
        }

        private void PostProcess()
        {
            this.stageIdMap = new Dictionary<int, List<SubObjectiveData>>();
            foreach (var row in dataTable)
            {
                var data = row.Value;
                // Each stage's list keeps the table's enumeration order.
                if (!stageIdMap.ContainsKey(data.StageID))
                {
                    stageIdMap[data.StageID] = new List<SubObjectiveData>();
                }
                stageIdMap[data.StageID].Add(data);
            }
        }

        /// <summary>
        /// Get and GetDatas use dictionary indexers and throw for unknown keys; Contains tests a
        /// stage first.
        /// </summary>
        public SubObjectiveData Get(string subObjectiveId)
        {
            return dataTable[subObjectiveId];
        }

        public SubObjectiveData[] GetDatas(int stageId)
        {
            return stageIdMap[stageId].ToArray();
        }

        /// <summary>
        /// 부목표가 있는지 계산하는 최적화된 코드
        /// </summary>
        public bool Contains(int stageId)
        {
            return stageIdMap.ContainsKey(stageId);
        }

        /// <summary>
        /// Returns one entry per sub-objective, so a stage with three sub-objectives appears three
        /// times.
        /// </summary>
        public int[] GetAllStageIDs()
        {
            var query =
                from subQuestData in this.dataTable.Select(x => x.Value)
                select subQuestData.StageID;

            return query.ToArray();
        }
    }
}
