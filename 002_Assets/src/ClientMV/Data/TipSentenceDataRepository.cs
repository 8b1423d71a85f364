/*
 * Keeps tip sentence records keyed by string, read once from encoded JSON at construction, with an
 * empty table as fallback. Lookups never return null: a missing key yields a fresh TipSentenceData
 * with an empty SentenceKey, levels 0 to 999 and no Domains, which GetSentenceDomains reports as
 * Common only.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace ClientMV.Data {
    public class TipSentenceDataRepository {
        public TipSentenceDataRepository() {
            Initialize();
        }

        private Dictionary<string, TipSentenceData> tipSentenceDataDictionary;

        private void Initialize() {
            tipSentenceDataDictionary = IxmeZa.BundleResources.LoadEncodedJson<Dictionary<string, TipSentenceData>>("Data/TipSentenceData")
                                        ?? new Dictionary<string, TipSentenceData>();
        }

        // Tip 매니저 외부에서 시너지 툴팁 데이터를 넘겨주기 위해 만듬
        public List<string> GetAllKeys() {
            // Returns a new list, so callers may change it without affecting the table.
            return tipSentenceDataDictionary.Keys.ToList();
        }

        public TipSentenceData GetData(string key) {
            // The default record is created anew on every miss and is not added to the table.
            return tipSentenceDataDictionary.ContainsKey(key) == false ? new TipSentenceData() : tipSentenceDataDictionary[key];
        }
    }

    public class TipSentenceData {
        public TipSentenceData() {
            SentenceKey = string.Empty;
            MinExposureLevel = 0;
            MaxExposureLevel = 999;
        }

        /// <summary>
        /// Null level arguments take the same defaults as the parameterless constructor, 0 and 999;
        /// Domains is left null here too.
        /// </summary>
        public TipSentenceData(string sentenceKey, int? minExposureLevel, int? maxExposureLevel) {
            SentenceKey = sentenceKey;
            MinExposureLevel = minExposureLevel == null ? 0 : minExposureLevel.Value;
            MaxExposureLevel = maxExposureLevel == null ? 999 : maxExposureLevel.Value;
        }

        /// <summary>
        /// JsonProperty lets Newtonsoft.Json assign these private setters during deserialization.
        /// </summary>
        [JsonProperty]
        public string SentenceKey { get; private set; }

        /// <summary>
        /// 해당 팁 문장이 출력되는 최소 레벨
        /// </summary>
        [JsonProperty]
        public int MinExposureLevel { get; private set; }

        /// <summary>
        /// 해당 팁 문장이 출력되는 최대 레벨
        /// </summary>
        [JsonProperty]
        public int MaxExposureLevel { get; private set; }

        /// <summary>
        /// 해당 팁 문장이 출력되는 영역들 (Common 은 모든 대전). 데이터에 없으면 Common
        /// </summary>
        [JsonProperty]
        public List<TipSentenceDomain> Domains { get; private set; }

        public List<TipSentenceDomain> GetSentenceDomains() {
            // A new single-element list is built on each call while Domains is null.
            return Domains ?? new List<TipSentenceDomain> { TipSentenceDomain.Common };
        }
    }
}
