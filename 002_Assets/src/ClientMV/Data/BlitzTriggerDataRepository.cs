/*
 * Builds the trigger table by decoding three encoded text resources: trigger lists keyed by
 * string, card data and leader data. It then passes the card and leader sheets to
 * InitializeTriggerValue with true. A static helper picks a card's three blitz trigger values for
 * a given level, reading level-specific properties by name through reflection.
 */
using EvtaRel;
using EvtaRel.Data;
using EvtaRel.Duel;
using IxmeZa;
using System.Collections.Generic;
using System.Reflection;

namespace ClientMV.Data
{
    public class BlitzTriggerDataRepository : TriggerTable
    {
        private static readonly string dataPath = "Data/TriggerData";

        public BlitzTriggerDataRepository()
        {
            // trigger
            string jsonText = BundleResources.LoadEncodedText(dataPath);
            // The card and leader sheets below are locals and are kept only long enough for the
            // InitializeTriggerValue call.
            TriggerDataTable = JsonSheet<string, List<TriggerData>>.Deserialize(jsonText);
            // card
            string cardDataPath = "Data/CardData";
            string cardDataText = BundleResources.LoadEncodedText(cardDataPath);
            JsonSheet<string, CardData> cardDataTable = JsonSheet<string, CardData>.Deserialize(cardDataText);
            // leader
            string leaderDataPath = "Data/LeaderData";
            string leaderDataText = BundleResources.LoadEncodedText(leaderDataPath);
            JsonSheet<string, LogicLeaderData> leaderDataTable = JsonSheet<string, LogicLeaderData>.Deserialize(leaderDataText);

            InitializeTriggerValue(cardDataTable, leaderDataTable, true);
        }

        public static List<string> GetBlitzTriggerValueByLevel(CardData cardData, int level)
        {
            var result = new List<string>();
            // Level 1, or any level above maxCardLevel + 1, uses the base fields. With
            // maxCardLevel 3, levels 1 and 5 give the base values, while level 3 reads the Level2
            // properties. Level 0 or below builds names such as blitzTriggerValue1Level-1, which
            // cannot match a C# property, so each entry comes back empty.
            if (level == 1 || cardData.maxCardLevel + 1 < level)
            {
                result.Add(cardData.blitzTriggerValue1);
                result.Add(cardData.blitzTriggerValue2);
                result.Add(cardData.blitzTriggerValue3);
            }
            else
            {
                var propertyName = $"blitzTriggerValue1Level{level - 1}";
                result.Add(GetCardDataPropertyByName(cardData, propertyName));
                propertyName = $"blitzTriggerValue2Level{level - 1}";
                result.Add(GetCardDataPropertyByName(cardData, propertyName));
                propertyName = $"blitzTriggerValue3Level{level - 1}";
                result.Add(GetCardDataPropertyByName(cardData, propertyName));
            }
            // Always three entries, in the order 1, 2, 3.
            return result;
        }

        private static string GetCardDataPropertyByName(CardData cardData, string name)
        {
            string result = string.Empty;
            // GetProperty finds only public properties, so a missing name, or one that exists only
            // as a field, leaves the empty string.
            PropertyInfo propertyInfo = typeof(CardData).GetProperty(name);
            if (propertyInfo != null)
            {
                // Non-string property values come back as their ToString text.
                result = propertyInfo.GetValue(cardData, null).ToString();
            }

            return result;
        }
    }
}
