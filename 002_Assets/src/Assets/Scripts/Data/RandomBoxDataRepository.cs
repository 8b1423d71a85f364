/*
 * Loads random box definitions from an encoded JSON asset into a dictionary keyed by box key,
 * ignoring null JSON values, and looks them up by key.
 */
using System.Collections.Generic;
using ClientMV.Data;
using EvtaRel;
using Melvezo;
using IxmeZa;
using Newtonsoft.Json;

namespace Assets.Scripts.Data
{
    public class RandomBoxDataRepository
    {
        public RandomBoxDataRepository()
        {
            data = BundleResources.LoadEncodedJson<Dictionary<string, RandomBoxData>>("Data/RandomBoxData", new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
        }

        readonly Dictionary<string, RandomBoxData> data;

        public Dictionary<string, RandomBoxData> Data { get { return data; } }

        /// <summary>
        /// Returns null for an unknown key instead of throwing.
        /// </summary>
        public RandomBoxData GetRandomBoxData(string dataKey)
        {
            if (data.ContainsKey(dataKey))
                return data[dataKey];

            return null;
        }
    }
}
