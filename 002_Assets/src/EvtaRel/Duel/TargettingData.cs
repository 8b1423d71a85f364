/*
 * Settings for how a trigger chooses targets: a nontargetting switch plus an ordered list of
 * selection steps.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace EvtaRel.Duel
{
    /// <summary>
    /// 트리거의 대상 선택 방법. 대상을 고르지 않는 트리거는 IsNontargetting.
    /// </summary>
    public class TargettingData
    {
        [JsonConstructor]
        public TargettingData(bool isNontargetting, List<TargettingInfo> targettingInfos)
        {
            IsNontargetting = isNontargetting;
            // A missing list becomes empty, so callers can iterate without null checks.
            TargettingInfos = targettingInfos ?? new List<TargettingInfo>();
        }

        [JsonProperty]
        public bool IsNontargetting { get; private set; }

        [JsonProperty]
        public List<TargettingInfo> TargettingInfos { get; private set; }
    }
}
