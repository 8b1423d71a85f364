/*
 * An arena ranking row that scroll lists can show as item data through IScrollItemData. Its public
 * fields are filled from JSON and hold a RangeMin and RangeMax pair, a season reset score, and
 * reward names for a win, a loss and the season.
 */
using UnityEngine;
using System;
using Newtonsoft.Json;
using ClientMV.UI;

namespace ClientMV.Data
{
    #region Arena
    public class RankingArenaData : IScrollItemData
    {
        [JsonProperty]
        public string Name;
        [JsonProperty]
        public string Category;
        [JsonProperty]
        public int Index;
        [JsonProperty]
        public int RangeMin;
        [JsonProperty]
        public int RangeMax;
        [JsonProperty]
        public int SeasonResetScore;
        [JsonProperty]
        public string WinRewardName;
        [JsonProperty]
        public string LoseRewardName;
        [JsonProperty]
        public string SeasonRewardName;
    }
	#endregion
}
