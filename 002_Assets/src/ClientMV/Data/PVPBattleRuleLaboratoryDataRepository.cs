/*
 * Loads the Battle Rule Laboratory table, keyed by string, from an encoded JSON bundle. It offers
 * lookup by key, lookup by the Index field, and a list sorted by Index.
 */
using System.Collections.Generic;
using System.Linq;
using EvtaRel;
using Melvezo;
using IxmeZa;
using Newtonsoft.Json;

namespace ClientMV.Data
{
    public class PVPBattleRuleLaboratoryDataRepository
    {
        private readonly Dictionary<string, PVPBattleRuleLaboratoryData> data;
        
        private readonly string dataPath = "Data/PVPBattleRuleLaboratoryData";
        
        public PVPBattleRuleLaboratoryDataRepository()
        {
            data = BundleResources.LoadEncodedJson<Dictionary<string, PVPBattleRuleLaboratoryData>>(dataPath);
        }
        
        public PVPBattleRuleLaboratoryData Find(int index)
        {
            // Copies the values into a list and scans it, returning the first entry whose Index
            // matches, or null if none does.
            return data.Values.ToList().Find((data => data.Index == index));
        }
        
        public PVPBattleRuleLaboratoryData Find(string name)
        {
            PVPBattleRuleLaboratoryData ret = null;
            data.TryGetValue(name, out ret);
            return ret;
        }

        public List<PVPBattleRuleLaboratoryData> GetAllValues()
        {
            return data.Values.OrderBy(x => x.Index).ToList();
        }
    }
}
