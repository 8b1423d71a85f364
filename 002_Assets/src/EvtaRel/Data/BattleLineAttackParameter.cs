using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace EvtaRel.Data
{
    /// <summary>
    /// BattleLine 연출에서 사용하는 공격 연출 데이터는 Battle과 다르기 때문에 별도로 분리
    /// </summary>
    [JsonObject]
    public class BattleLineAttackParameter
    {
        public const string ASSET_PATH = "Data/BattleLineAttackParameter";
        public const string FILE_NAME = "BattleLineAttackParameter.json";

        [JsonProperty] // Resolution Cut Index for Mobile
        public List<int> ResolutionHeightAdaptiveCutIndices { get; private set; }

        public BattleLineAttackParameter()
        {
            // This defaults to an empty list, so a file without this field still gives a non-null
            // list.
            ResolutionHeightAdaptiveCutIndices = new List<int>();
        }
        public BattleLineAttackParameter(List<int> resolutionHeightAdaptiveCutIndices)
        {
            // This keeps the caller's list itself, so later changes to that list show here.
            ResolutionHeightAdaptiveCutIndices = resolutionHeightAdaptiveCutIndices;
        }
    }
}
