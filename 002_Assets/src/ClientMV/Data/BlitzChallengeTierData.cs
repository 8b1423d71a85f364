/*
 * One Blitz Challenge tier row, bound from JSON by field and usable as an IScrollItemData item.
 * Index is the field BlitzChallengeDataRepository sorts tiers by.
 */
using ClientMV.UI;
using EvtaRel;
using Newtonsoft.Json;

namespace ClientMV.Data
{
    [JsonObject(MemberSerialization.Fields)]
    public class BlitzChallengeTierData : IScrollItemData
    {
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
