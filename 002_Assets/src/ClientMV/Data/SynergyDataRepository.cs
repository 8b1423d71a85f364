/*
 * Fills the inherited synergy table from three encoded JSON sheets: synergy rows keyed by team
 * name, plus collection and collection-minion maps passed to InitializeSynergyTable. All loading
 * happens in the constructor, so lookups work once it returns.
 */
using IxmeZa;
using System.Collections.Generic;
using EvtaRel;
using EvtaRel.Data;

namespace ClientMV.Data
{
    public class SynergyDataRepository : SynergyTable
    {
        private readonly string dataPath = "Data/SynergyData";
        private readonly string collectionDataPath = "Data/CollectionData";
        private readonly string collectionMinionDataPath = "Data/CollectionMinionData";

        public SynergyDataRepository()
        {
            var json = BundleResources.LoadEncodedText(dataPath);
            this.SynergyDataTable = JsonSheet<string, SynergyData>.Deserialize(json);

            var collectionJson = BundleResources.LoadEncodedText(collectionDataPath);
            var collectionDic = JsonSheet<string, Dictionary<string, string>>.Deserialize(collectionJson);

            var collectionMinionJson = BundleResources.LoadEncodedText(collectionMinionDataPath);
            var collectionMinionDic = JsonSheet<string, Dictionary<string, string>>.Deserialize(collectionMinionJson);

            InitializeSynergyTable(collectionDic, collectionMinionDic);
        }

        public SynergyData GetSynergyData(string teamName)
        {
            return SynergyDataTable.Get(teamName);
        }

        /// <summary>
        /// Scans every team linearly and returns the first whose CollectionMinion equals the name
        /// exactly, or null.
        /// </summary>
        public SynergyData GetSynergyTeamByCollectionMinion(string collectionMinionName)
        {
            foreach (var pair in SynergyDataTable.Values)
            {
                if (pair.CollectionMinion == collectionMinionName)
                {
                    return pair;
                }
            }
            return null;
        }
    }
}
