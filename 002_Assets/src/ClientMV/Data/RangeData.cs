/*
 * Keeps range motion data for each ProjectileType, along with the selected ProjectileType, and
 * exposes the entry for that selection as CurrentRangeData. The JSON constructor takes string keys
 * and a string type and converts them with the base container's parsing helpers. The default
 * dictionary is the range dictionary of the card presentation data stored under "Default".
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using IxmeZa;

namespace ClientMV.Data
{
    public class RangeData : SelectableDataContainer<ProjectileType, RangeMotionData>
    {
        [JsonConstructor]
        public RangeData(string projectileType, Dictionary<string, RangeMotionData> rangeDataDictionary)
        {
            // ProjectileType.Default is passed as the fallback argument for this parse.
            this.ProjectileType = TryToParse(projectileType, ClientMV.Data.ProjectileType.Default);
            this.RangeDataDictionary = TryToParseDictionary(rangeDataDictionary);
        }

        #region Field
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        [CustomLabel("원거리 캐릭터 타입")]
        public ProjectileType ProjectileType { get; private set; }
        [JsonProperty]
        [Visible("")]
        public Dictionary<ProjectileType, RangeMotionData> RangeDataDictionary { get; private set; }

        [LineHeader("현재 원거리 리더 공격 데이터", false, "#B4B4B499", "#ffffff20")]
        [JsonIgnore]
        public RangeMotionData CurrentRangeData { get => this.GetData(this.ProjectileType, true); set => this.RangeDataDictionary[this.ProjectileType] = value; }
        #endregion

        protected override Dictionary<ProjectileType, RangeMotionData> GetDictioanry()
        {
            return this.RangeDataDictionary;
        }

        protected override Dictionary<ProjectileType, RangeMotionData> GetDefaultDictioanry()
        {
            var data = DB.CardDataRepository.GetCardPresentationData("Default");
            return data.RangeData.RangeDataDictionary;
        }
    }
}
