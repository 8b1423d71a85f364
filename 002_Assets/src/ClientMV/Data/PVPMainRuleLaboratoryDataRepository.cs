/*
 * Loads a name-keyed table of laboratory rule entries once, from an encoded JSON bundle resource,
 * when the repository is constructed. It serves lookups by key or by Index, and returns an
 * Index-sorted list.
 */
using System.Collections.Generic;
using System.Linq;

using IxmeZa;

namespace ClientMV.Data
{
    public class PVPMainRuleLaboratoryDataRepository
    {
        private readonly string dataPath = "Data/PVPMainRuleLaboratoryData";
        private readonly Dictionary<string, PVPMainRuleLaboratoryData> data;

        public PVPMainRuleLaboratoryDataRepository()
        {
            data = BundleResources.LoadEncodedJson<Dictionary<string, PVPMainRuleLaboratoryData>>(dataPath);
        }

        public PVPMainRuleLaboratoryData Find(int index)
        {
            // Scans a copy of the values and returns the first entry whose Index matches, or null
            // when none does.
            return data.Values.ToList().Find((data) => { return data.Index == index; });
        }

        public PVPMainRuleLaboratoryData Find(string name)
        {
            PVPMainRuleLaboratoryData result = null;
            // TryGetValue leaves result null for an unknown name, so callers get null rather than
            // an exception.
            data.TryGetValue(name, out result);
            return result;
        }

        public List<PVPMainRuleLaboratoryData> GetAllValues()
        {
            return data.Values.OrderBy(x => x.Index).ToList();
        }
    }
}
