/*
 * Holds the Blitz Challenge tier table, keyed by string, and the penalty table, keyed by int, both
 * loaded from encoded JSON in the constructor. The list getters sort again on every call. The
 * single-item getters log an error through Trace and return null for a missing key, so callers can
 * check first with the Contains methods.
 */
using System.Collections.Generic;
using System.Linq;
using EvtaRel;
using EvtaRel.Data;
using Melvezo;
using IxmeZa;
using Newtonsoft.Json;

namespace ClientMV.Data
{
    public class BlitzChallengeDataRepository
    {
        private readonly Dictionary<string, BlitzChallengeTierData> tierData;
        private readonly Dictionary<int, BlitzChallengePenaltyData> penaltyWiningStreakData;
        
        private readonly string tierDataPath = "Data/BlitzChallengeTierData";
        private readonly string penaltyWiningStreakDataPath = "Data/BlitzChallengeWinningStreakPenalty";
    
        public BlitzChallengeDataRepository()
        {
            tierData = BundleResources.LoadEncodedJson<Dictionary<string, BlitzChallengeTierData>>(tierDataPath);
            penaltyWiningStreakData = BundleResources.LoadEncodedJson<Dictionary<int, BlitzChallengePenaltyData>>(penaltyWiningStreakDataPath);
        }

        public List<BlitzChallengeTierData> GetAllTierData()
        {
            // Builds a new list on each call, sorted by the Index field; Index values 3, 1, 2 come
            // out as 1, 2, 3.
            return tierData.Values.OrderBy(x => x.Index).ToList();
        }
        
        public BlitzChallengeTierData GetTierData(string key)
        {
            if (!tierData.ContainsKey(key))
            {
                Trace.Error($"GetTierData is Failed");
                return null;
            }
            
            return tierData[key];
        }

        public bool ContainsTierData(string key)
        {
            return tierData.ContainsKey(key);
        }
        
        public List<BlitzChallengePenaltyData> GetAllPenaltyData()
        {
            // Sorted by the int key, not by any field of the value, so key 1 comes before key 2
            // whatever order the JSON used.
            return penaltyWiningStreakData.OrderBy(x => x.Key).Select(x => x.Value).ToList();
        }
        
        public BlitzChallengePenaltyData GetPenaltyData(int key)
        {
            if (!penaltyWiningStreakData.ContainsKey(key))
            {
                Trace.Error($"GetPenaltyData is Failed");
                return null;
            }
            
            return penaltyWiningStreakData[key];
        }
        
        public bool ContainsPenaltyData(int key)
        {
            return penaltyWiningStreakData.ContainsKey(key);
        }
    }
}
