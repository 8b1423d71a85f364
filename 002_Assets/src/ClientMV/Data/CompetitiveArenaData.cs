/*
 * Loads the competitive arena entries once from an encoded JSON resource into a dictionary keyed
 * by name. Entries can be looked up by name through the dictionary, looked up by Index through a
 * linear scan, or listed in Index order.
 */
using System.Collections.Generic;
using System.Linq;
using IxmeZa;
using Newtonsoft.Json;

namespace ClientMV.Data
{
    /// <summary>
    /// Fields mode makes Newtonsoft bind JSON keys to these public readonly fields directly, since
    /// the class has no constructor or setters.
    /// </summary>
    [JsonObject(MemberSerialization.Fields)]
    public class CompetitiveArenaData
    {
        public readonly string Name;
        public readonly string Category;
        public readonly int Index;
        public readonly string DisplayName;
        public readonly string DisplayNameKey;
        public readonly string Icon;
        public readonly int RangeMin;
        public readonly int RangeMax;
        public readonly int WinBasicscore;
        public readonly int LoseBasicScore;
        public readonly int SeasonResetScore;
        public readonly string PromoteRewardName;
        public readonly string SeasonRewardName;
    }
    public class CompetitiveArenaDataRepository
    {
        private readonly Dictionary<string, CompetitiveArenaData> data;
        private readonly string dataPath = "Data/CompetitiveArenaData";

        public CompetitiveArenaDataRepository()
        {
            data = BundleResources.LoadEncodedJson<Dictionary<string, CompetitiveArenaData>>(dataPath);
        }

        public CompetitiveArenaData Find(int index)
        {
            // Copies all the values into a list on every call and returns the first entry with a
            // matching Index, or null if none matches.
            return data.Values.ToList().Find(competitiveArenaData => competitiveArenaData.Index == index);
        }

        public CompetitiveArenaData Find(string name)
        {
            CompetitiveArenaData founded = null;
            // A missing name leaves founded null, so callers get null rather than an exception.
            data.TryGetValue(name, out founded);
            return founded;
        }

        public List<CompetitiveArenaData> GetAllValues()
        {
            // Sorted by Index each time, because dictionary order is not the arena order.
            return data.Values.OrderBy(x => x.Index).ToList();
        }
    }
}
