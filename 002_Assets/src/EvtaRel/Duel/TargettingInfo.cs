/*
 * One selection step read from JSON: a starting base, filters and ordering rules, with the enums
 * stored by name.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvtaRel.Duel
{
    /// <summary>
    /// 대상 선택 한 단계: 기준(TargettingBase)에서 필터로 거르고 순서로 고른다.
    /// </summary>
    public class TargettingInfo
    {
        [JsonConstructor]
        public TargettingInfo(TargettingBase targettingBase, List<TargettingFilter> filters, List<TargetOrder> targetOrders)
        {
            TargettingBase = targettingBase;
            // Filters or orders absent from the JSON become empty lists rather than null.
            Filters = filters ?? new List<TargettingFilter>();
            TargetOrders = targetOrders ?? new List<TargetOrder>();
        }

        [JsonProperty, JsonConverter(typeof(StringEnumConverter))]
        public TargettingBase TargettingBase { get; private set; }

        /// <summary>
        /// Because the items use StringEnumConverter, renaming a TargettingFilter or TargetOrder
        /// member makes existing data unreadable.
        /// </summary>
        [JsonProperty(ItemConverterType = typeof(StringEnumConverter))]
        public List<TargettingFilter> Filters { get; private set; }

        [JsonProperty(ItemConverterType = typeof(StringEnumConverter))]
        public List<TargetOrder> TargetOrders { get; private set; }
    }
}
