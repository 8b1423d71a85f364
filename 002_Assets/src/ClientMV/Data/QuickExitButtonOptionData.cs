/*
 * Reads, per duel type, whether the quick exit button is on, from an encoded JSON table. The
 * table's keys are DuelType names parsed by StringEnumConverter, and each Active flag is read
 * through BoolFromIntJsonConverter. The table loads at construction, and Load(true) replaces it.
 */
using Newtonsoft.Json;

using IxmeZa;

using EvtaRel.Duel;

namespace ClientMV.Data
{
    public class QuickExitButtonOptionData
    {
        public QuickExitButtonOptionData()
        {
        }

        /// <summary>
        /// 빠른 나가기 버튼 활성화
        /// </summary>
        [JsonProperty]
        [JsonConverter(typeof(BoolFromIntJsonConverter))]
        public bool Active { get; private set; } = false;
    }

    public class QuickExitButtonOptionRepository
    {
        private const string DATA_PATH = "Data/QuickExitButtonOptionData";

        private System.Collections.Generic.Dictionary<DuelType, QuickExitButtonOptionData> table;

        public QuickExitButtonOptionRepository()
        {
            Load();
        }

        public void Load(bool force = false)
        {
            if (table != null && force == false)
                return;

            table = IxmeZa.BundleResources.LoadEncodedJson<System.Collections.Generic.Dictionary<DuelType, QuickExitButtonOptionData>>(
                DATA_PATH, 
                new Newtonsoft.Json.Converters.StringEnumConverter());
        }

        public bool IsActive(DuelType duelType)
        {
            // The ContainsKey guard makes duel types absent from the table report false instead of
            // throwing.
            return this.table.ContainsKey(duelType) && this.table[duelType].Active;
        }
    }
}
