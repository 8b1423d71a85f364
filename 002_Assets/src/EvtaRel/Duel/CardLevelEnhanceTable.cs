/*
 * Holds, for each CardRarity, an ordered list of level-enhancement values. The table is built
 * either straight from JSON or from a sheet whose rows map rarity names to values, appended row by
 * row.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace EvtaRel.Duel
{
    /// <summary>
    /// カードレベル強化テーブル
    /// </summary>
    public class CardLevelEnhanceTable
    {
        [JsonConstructor]
        public CardLevelEnhanceTable(Dictionary<CardRarity, List<int>> enhanceTable)
        {
            EnhanceTable = enhanceTable;
        }

        public CardLevelEnhanceTable(JsonSheet<string, Dictionary<string, int>> cardLevelEnhanceData)
        {
            EnhanceTable = new Dictionary<CardRarity, List<int>>();
            // Every rarity starts with an empty list, so a rarity the sheet never mentions still
            // has a key.
            foreach (var rarity in EnumImpl<CardRarity>.Values)
            {
                EnhanceTable[rarity] = new List<int>();
            }

            foreach (var colElement in cardLevelEnhanceData.Values)
            {
                foreach (var kvp in colElement)
                {
                    var rarity = EnumImpl<CardRarity>.FromRawValue(kvp.Key);
                    var addParam = kvp.Value;
                    // A zero stops reading the rest of the current row but not the sheet. The next
                    // row is still processed.
                    if (addParam == 0)
                    {
                        break;
                    }
                    EnhanceTable[rarity].Add(addParam);
                }
            }
        }

        [JsonProperty]
        public Dictionary<CardRarity, List<int>> EnhanceTable {
            get;
            set;
        }
    }
}
