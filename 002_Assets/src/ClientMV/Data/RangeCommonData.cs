/*
 * Uses the same layout as the melee container, but for ranged attacks: settings keyed by
 * ProjectileType plus the selected projectile type. The constructor parses both JSON strings with
 * the base class helpers and uses ProjectileType.Default when the selection cannot be parsed.
 * CurrentRangeData gets and sets the entry for the selected type, and the fallback dictionary is
 * the one held in the "Default" card's common presentation data.
 */
using System.Collections.Generic;
using IxmeZa;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ClientMV.Data
{
    public class RangeCommonData : SelectableDataContainer<ProjectileType, RangeAttack>
    {
        [JsonConstructor]
        public RangeCommonData(string projectileType, Dictionary<string, RangeAttack> rangeCommonDataDictionary)
        {
            ProjectileType = TryToParse(projectileType, ProjectileType.Default);
            RangeCommonDataDictionary = TryToParseDictionary(rangeCommonDataDictionary);
        }

        [CustomLabel("원거리 캐릭터 타입")]
        [JsonConverter(typeof(StringEnumConverter))]
        public ProjectileType ProjectileType { get; private set; }

        [Visible("")]
        [JsonProperty]
        public Dictionary<ProjectileType, RangeAttack> RangeCommonDataDictionary { get; private set; }

        [LineHeader("현재 원거리 공격 데이터", false, "#B4B4B499", "#ffffff20")]
        [JsonIgnore]
        public RangeAttack CurrentRangeData
        {
            get => GetData(ProjectileType);
            set
            {
                // The setter indexes by key, so it adds a missing entry and overwrites an existing
                // one. Changing ProjectileType afterwards points the property at a different
                // entry.
                RangeCommonDataDictionary[ProjectileType] = value;
            }
        }

        protected override Dictionary<ProjectileType, RangeAttack> GetDictioanry()
        {
            return RangeCommonDataDictionary;
        }

        protected override Dictionary<ProjectileType, RangeAttack> GetDefaultDictioanry()
        {
            CardPresentationData data = DB.CardDataRepository.GetCardPresentationData("Default");
            return data.Common.RangeCommonData.RangeCommonDataDictionary;
        }
    }
}
