/*
 * Extends the logic's trigger table with data from bundled sheets. The constructor reads encoded
 * trigger, card and leader texts, deserializes each as a JsonSheet and passes the card and leader
 * sheets to InitializeTriggerValue. The static helpers pick a card's three trigger values for a
 * given level, reading per-level columns by reflection.
 */
using System.Collections.Generic;
using EvtaRel;
using EvtaRel.Data;

namespace ClientMV.Data {
    public class TriggerDataRepository : EvtaRel.Duel.TriggerTable {
        private static readonly string dataPath = "Data/TriggerData";

        public TriggerDataRepository() {
            string key = IxmeZa.BundleResources.LoadEncodedText(dataPath);
            TriggerDataTable = JsonSheet<string, List<TriggerData>>.Deserialize(key);

            const string cardDataPath = "Data/CardData";
            string enCardDataOfKey = IxmeZa.BundleResources.LoadEncodedText(cardDataPath);
            JsonSheet<string, CardData> cardData = JsonSheet<string, CardData>.Deserialize(enCardDataOfKey);

            const string leaderDataPath = "Data/LeaderData";
            string enLeaderDataOfKey = IxmeZa.BundleResources.LoadEncodedText(leaderDataPath);
            JsonSheet<string, LogicLeaderData> leaderData = JsonSheet<string, LogicLeaderData>.Deserialize(enLeaderDataOfKey);

            InitializeTriggerValue(cardData, leaderData, false);
        }

        public bool IsImplemented(string name) {
            // A name counts as implemented when the trigger table holds an entry for it.
            return TriggerDataTable.Get(name) != null;
        }

        public static List<string> GetTriggerValueByLevel(CardData cardData, int level) {
            // 카드의 최대 레벨이외로 요청 시 기본 트리거 값을 반환
            List<string> result = new List<string>();

            // Example with maxCardLevel 3: level 1 and levels 5 and above return the base
            // triggerValue1 to triggerValue3, while levels 2 to 4 read the Level1 to Level3
            // columns. Level 0 or below also takes the else branch and yields empty strings, as no
            // such property exists.
            if (level == 1 || cardData.maxCardLevel + 1 < level) {
                result.Add(cardData.triggerValue1);
                result.Add(cardData.triggerValue2);
                result.Add(cardData.triggerValue3);
            }
            else {
                // Level 3, for instance, reads the property triggerValue1Level2.
                string triggerValue1Level = $"triggerValue1Level{level - 1}";
                result.Add(GetCardDataPropertyByName(cardData, triggerValue1Level));

                string triggerValue2Level = $"triggerValue2Level{level - 1}";
                result.Add(GetCardDataPropertyByName(cardData, triggerValue2Level));

                string triggerValue3Level = $"triggerValue3Level{level - 1}";
                result.Add(GetCardDataPropertyByName(cardData, triggerValue3Level));
            }

            return result;
        }

        private static string GetCardDataPropertyByName(CardData cardData, string name) {
            string result = string.Empty;

            var cardDataProperty = typeof(CardData).GetProperty(name);
            // A name with no matching public property gives an empty string; a matching property
            // must hold a non-null value, as ToString is called on it directly.
            if (cardDataProperty != null) {
                result = cardDataProperty.GetValue(cardData, null).ToString();
            }

            return result;
        }
    }
}
