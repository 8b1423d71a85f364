/*
 * Loads drop-reward settings from the encoded JSON asset "Data/DuelDropRewardData" into a
 * dictionary keyed by duel type and card rarity, and returns the entry for a given pair.
 */
using System.Collections.Generic;
using EvtaRel;
using EvtaRel.Duel;
using Melvezo;
using IxmeZa;
using Newtonsoft.Json;

namespace ClientMV.Data
{
    /// <summary>
    /// Serialization works on fields, so the readonly values are filled from JSON. Null JSON values
    /// are skipped and leave the field defaults.
    /// </summary>
    [JsonObject(MemberSerialization.Fields)]
    public class DuelDropRewardData
    {
        public readonly int DropPerDuel;
        public readonly int DropGold;
        public readonly int DropExp;
        public float DropSelfCardRate;
        public float DropRandomCardRate;
        public float DropLegendCardRate;
    }

    public class DuelDropRewardDataRepository
    {
        readonly Dictionary<string, DuelDropRewardData> data;

        public DuelDropRewardDataRepository()
        {
            data = BundleResources.LoadEncodedJson<Dictionary<string, DuelDropRewardData>>("Data/DuelDropRewardData", new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore
            });

            CheckData();
        }

        private void CheckData()
        {
        }

        public DuelDropRewardData GetDuelDropRewardData(DuelType duelType, CardRarity cardRarity)
        {
            // The key joins the two enum names with an underscore. A pair with no entry gives null
            // rather than an exception.
            string key = $"{duelType}_{cardRarity}";
            return data.ContainsKey(key) ? data[key] : null;
        }
    }
}
