/*
 * Reads the elimination tier table once, at construction, from encoded bundle text into a
 * dictionary keyed by the JSON object keys, then answers lookups. GetAllTierData builds a new list
 * sorted by Index on every call.
 */
using IxmeZa;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ClientMV.Data {
    public class EliminationTierDataRepository {
        public EliminationTierDataRepository() {
            var text = BundleResources.LoadEncodedText(tierDataPath);
            tierData = JsonConvert.DeserializeObject<Dictionary<string, EliminationTierData>>(text);
        }

        public List<EliminationTierData> GetAllTierData() {
            return tierData.Values.OrderBy(x => x.Index).ToList();
        }
        
        /// <summary>
        /// A missing key logs an error and returns null; ContainsTierData checks without logging.
        /// </summary>
        public EliminationTierData GetTierData(string key) {
            if (tierData.ContainsKey(key)) {
                return tierData[key];
            }
            
            Melvezo.Trace.Error("GetTierData is Failed");
            return null;
        }

        public bool ContainsTierData(string key) {
            return tierData.ContainsKey(key);
        }
        
        /// <summary>
        /// Instance field initializers run before the constructor body, so this path is set when
        /// the constructor reads it.
        /// </summary>
        private readonly string tierDataPath = "Data/EliminationTierData";
        private readonly Dictionary<string, EliminationTierData> tierData = null;
    }
}
