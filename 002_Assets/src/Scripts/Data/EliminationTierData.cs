using Newtonsoft.Json;

namespace ClientMV.Data {
    [JsonObject(MemberSerialization.OptIn)]
    public class EliminationTierData : UI.IScrollItemData {
        public readonly string Name;
        public readonly string Category;
        public readonly int Index;
        public readonly string DisplayName;
        public readonly string Icon;
        public readonly int ScoreMinRange;
        public readonly int ScoreMaxRange;
        public readonly int WinScore;
        public readonly int LoseScore;
        public readonly int ResetScore;
        public readonly string SeasonRewardName;
    }
}
