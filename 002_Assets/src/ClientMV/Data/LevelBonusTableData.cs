/*
 * Loads the user level bonus table, keyed by level, from encoded bundle JSON once, in the static
 * constructor on the first use of LevelBonusTableData.
 */
using System.Collections.Generic;
using IxmeZa;
using Melvezo;
using EvtaRel.Duel;
using Newtonsoft.Json;

namespace ClientMV.Data
{
    public class LevelBonusData
    {
        /// <summary>
        /// Newtonsoft fills this readonly field because of the JsonProperty attribute.
        /// </summary>
        [JsonProperty]
        public readonly int BonusHp;

        public LevelBonusData() { }
    }

    public static class LevelBonusTableData
    {
        public static Dictionary<int,LevelBonusData> LevelBonusTable;

        private static readonly string dataPath;

        static LevelBonusTableData()
        {
            dataPath = $"Data/UserLevelBonusData";

            LevelBonusTable = BundleResources.LoadEncodedJson<Dictionary<int, LevelBonusData>>(dataPath);
        }
    }
}
