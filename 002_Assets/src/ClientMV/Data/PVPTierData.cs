/*
 * Defines a tier row filled from JSON, and an abstract repository that loads a name-keyed table of
 * tiers from a path its subclass supplies. The constructor loads the table at once, and Load(true)
 * reloads it. Lookups go by name, by Index, or by Category plus Index. Previous and next tiers are
 * found by stepping Index by one within the same Category. Season record rows reach a tier through
 * their tier name, so a name missing from the table affects IsFirstTier and IsCompetitionArena
 * differently.
 */
using System.Collections.Generic;
using System.Linq;

using EvtaRel.Data;
using IxmeZa;
using Newtonsoft.Json;

using ClientMV.Protocol;

namespace ClientMV.Data
{
    public class PVPTierData
    {
        [JsonProperty] public string Name;
        [JsonProperty] public string Category;
        [JsonProperty] public int Index;
        [JsonProperty] public bool IsCompetitiveArena;
        [JsonProperty] public string DisplayName;
        [JsonProperty] public string DisplayNameKey;
        [JsonProperty] public string Icon;
        [JsonProperty] public string Image;
        [JsonProperty] public string BattlefieldBackground;
        [JsonProperty] public int Trophy;
        [JsonProperty] public int LoseScore;
        [JsonProperty] public int StreakBonus;
        [JsonProperty] public string WinRewardName;
        [JsonProperty] public string LoseRewardName;
        [JsonProperty] public string PromoteRewardName;
        [JsonProperty] public int ScoreMax;
    }

    public abstract class PVPTierDataRepository
    {
        private readonly string dataPath;
        private Dictionary<string, PVPTierData> data;

        protected PVPTierDataRepository(string dataPath)
        {
            this.dataPath = dataPath;
            Load();
        }

        /// <summary>
        /// Returns early when a table already exists unless force is set; a forced load replaces
        /// the whole table.
        /// </summary>
        public void Load(bool force = false)
        {
            if (!force &&
                data != null)
                return;

            data = BundleResources.LoadEncodedJson<Dictionary<string, PVPTierData>>(this.dataPath);
        }

        public PVPTierData Last()
        {
            // Sorts by Index and takes the highest entry; an empty table makes Last throw, because
            // it has no default.
            return data.OrderBy(x => x.Value.Index).Last().Value;
        }

        public PVPTierData Find(int index)
        {
            // Matches Index across all categories, so when two categories share an Index,
            // whichever comes first in enumeration wins.
            return data.Values.ToList().Find(_data => _data.Index == index);
        }

        public PVPTierData Find(string name)
        {
            PVPTierData result = null;
            data.TryGetValue(name, out result);
            return result;
        }

        public PVPTierData Find(string category, int index)
        {
            // When nothing matches, FirstOrDefault on a dictionary yields a default pair whose Key
            // is null; that is why Key is tested instead of Value.
            var find = data.FirstOrDefault(x => x.Value.Category == category && x.Value.Index == index);
            if (find.Key != null)
            {
                return find.Value;
            }
            return null;
        }

        public PVPTierData FindPrevTier(PVPTierData tier)
        {
            if (tier != null)
            {
                var category = tier.Category;
                // Example: a tier with Index 3 looks for Index 2 in the same Category, and the
                // lowest tier gets null back.
                var prevIndex = tier.Index - 1;
                return Find(category, prevIndex);
            }
            return null;
        }

        public PVPTierData FindNextTier(PVPTierData tier)
        {
            if (tier != null)
            {
                var category = tier.Category;
                var nextIndex = tier.Index + 1;
                return Find(category, nextIndex);
            }
            return null;
        }

        /// <summary>
        /// A null row counts as the first tier.
        /// </summary>
        public bool IsFirstTier(SeasonRecordRow row)
        {
            if (row == null)
                return true;

            // Compares against the smallest Index in the whole table, whatever the Category; a row
            // whose tier name is not in the table makes Find return null and the Index access
            // throw.
            var firstTierIndex = data.Values.OrderBy(x => x.Index).First().Index;
            var index = Find(row.tier).Index;
            return firstTierIndex == index;
        }

        public bool IsCompetitionArena(SeasonRecordRow row)
        {
            if (row == null)
                return false;

            // Unknown tier names and null rows both report false here.
            var tier = Find(row.tier);
            if (tier == null)
                return false;

            return tier.IsCompetitiveArena;
        }

        public List<PVPTierData> GetAllValues()
        {
            return data.Values.OrderBy(x => x.Index).ToList();
        }

        public List<string> GetAllKeys()
        {
            return data.Keys.ToList();
        }

        public bool IsLastTier(PVPTierData tier)
        {
            // Compares only Index with the table-wide maximum, so a tier in another Category that
            // has that Index also counts as last.
            return tier != null && Last().Index == tier.Index;
        }
    }
}
