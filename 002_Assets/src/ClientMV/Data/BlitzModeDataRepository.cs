/*
 * Holds blitz stage entries keyed by integer stage ID, loaded from an encoded JSON resource
 * through a StageDataConverter when the repository is built. Lookups return null for unknown IDs.
 */
using ClientMV;
using EvtaRel;
using Melvezo;
using IxmeZa;
using SELRINOR.Network;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;
using System.Linq;

namespace ClientMV.Data
{
    public class BlitzModeDataRepository
    {
        private const string STAGE_DATA_PATH = "Data/BlitzStageData";

        private Dictionary<int, BlitzModeStageData> stageDataTable = null;

        public BlitzModeDataRepository()
        {
            LoadStageData();
        }

        public void LoadStageData(bool force = false)
        {
            // Loading is skipped once the table exists unless force is true; a forced call
            // replaces the whole table with a fresh load.
            if (null != stageDataTable && !force)
                return;

            // Unlike the campaign loader, this one does not call SetNextStageID, so NextStageID on
            // these entries stays null here.
            stageDataTable = BundleResources.LoadEncodedJson<Dictionary<int, BlitzModeStageData>>(STAGE_DATA_PATH, new StageDataConverter());
            return;
        }

        public BlitzModeStageData GetStageData(int stageID)
        {
            BlitzModeStageData stageData = null;
            if (this.stageDataTable.TryGetValue(stageID, out stageData))
                return stageData;
            else
                return null;
        }

        public List<int> GetAllStageIdList()
        {
            // IDs come out in dictionary enumeration order, not sorted.
            return this.stageDataTable.Select(row => row.Key).ToList();
        }
    }
}
