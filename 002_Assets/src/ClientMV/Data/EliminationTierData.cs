/*
 * Holds one elimination tier row read from JSON; with OptIn serialization only the marked readonly
 * fields are filled, which Newtonsoft can do during deserialization. Each instance can also serve
 * as scroll list item data.
 */
using Newtonsoft.Json;

namespace ClientMV.Data {
    [JsonObject(MemberSerialization.OptIn)]
    public class EliminationTierData : UI.IScrollItemData {
        [JsonProperty] public readonly string Name;
        [JsonProperty] public readonly string Category;
        [JsonProperty] public readonly int Index;
        [JsonProperty] public readonly string DisplayName;
        [JsonProperty] public readonly string Icon;
        [JsonProperty] public readonly int ScoreMinRange;
        [JsonProperty] public readonly int ScoreMaxRange;
        [JsonProperty] public readonly int WinScore;
        [JsonProperty] public readonly int LoseScore;
        [JsonProperty] public readonly int ResetScore;
        [JsonProperty] public readonly string SeasonRewardName;
    }
}
