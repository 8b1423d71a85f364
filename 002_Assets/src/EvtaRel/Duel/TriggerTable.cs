/*
 * Maps card names to their trigger lists, built either directly from data or filled by a subclass
 * through InitializeTriggerValue. That method clears the map, then rewrites each trigger's
 * per-level parameters by putting the card's or leader's trigger values into the lowest-level
 * template, and stores the result. GetTriggerDatas hands back the stored list itself.
 */
using System.Collections.Generic;
using System.Linq;
using EvtaRel.Data;

namespace EvtaRel.Duel
{
    /// <summary>
    /// 카드 이름별 트리거 목록. 트리거가 없는 카드는 null.
    /// </summary>
    public class TriggerTable
    {
        private readonly Dictionary<string, List<TriggerData>> triggerDatas;

        /// <summary>
        /// Empty map for subclasses; it stays empty until InitializeTriggerValue fills it.
        /// </summary>
        protected TriggerTable()
        {
            this.triggerDatas = new Dictionary<string, List<TriggerData>>();
        }

        public TriggerTable(IEnumerable<TriggerData> triggerDatas)
        {
            // Entries that share a Name are grouped into one list in their input order.
            this.triggerDatas = triggerDatas.GroupBy(data => data.Name).ToDictionary(group => group.Key, group => group.ToList());
        }

        public TriggerTable(Dictionary<string, List<TriggerData>> triggerDatas)
        {
            this.triggerDatas = triggerDatas ?? new Dictionary<string, List<TriggerData>>();
        }

        public List<TriggerData> GetTriggerDatas(string cardName)
        {
            List<TriggerData> datas;
            // A null name returns null instead of reaching TryGetValue, which would throw.
            if (cardName == null || triggerDatas.TryGetValue(cardName, out datas) == false)
            {
                return null;
            }
            return datas;
        }

        /// <summary>
        /// 카드 이름별 트리거 원본. 파라미터 값의 {0}, {1}, {2} 자리는 InitializeTriggerValue 가 카드(리더)의 트리거 값으로 채웁니다.
        /// </summary>
        protected JsonSheet<string, List<TriggerData>> TriggerDataTable { get; set; }

        /// <summary>
        /// TriggerDataTable 의 트리거마다 카드 레벨별(1 ~ maxCardLevel + 1) 파라미터를 만들어 표에 넣습니다.
        /// 카드 텍스트와 같은 값(triggerValue1~3, 블리츠는 blitzTriggerValue1~3, 리더는 LeaderValue1~3)을 씁니다.
        /// </summary>
        protected void InitializeTriggerValue(JsonSheet<string, CardData> cardData, JsonSheet<string, LogicLeaderData> leaderData, bool isBlitz)
        {
            // Clearing first drops any entries from earlier calls; with no sheet the table stays
            // empty.
            triggerDatas.Clear();
            if (TriggerDataTable == null)
            {
                return;
            }
            foreach (var pair in TriggerDataTable)
            {
                var card = cardData == null ? null : cardData.Get(pair.Key);
                var leader = leaderData == null ? null : leaderData.Get(pair.Key);
                foreach (var trigger in pair.Value)
                {
                    if (trigger.Parameters == null || trigger.Parameters.Count == 0)
                    {
                        continue;
                    }
                    // The template is read before the loop overwrites levels, so level 1 is
                    // rebuilt from the lowest key's original text.
                    var template = trigger.Parameters.OrderBy(p => p.Key).First().Value;
                    // Card data wins when the name appears in both sheets; leaders only get level
                    // 1.
                    if (card != null)
                    {
                        // Example: maxCardLevel 2 fills levels 1, 2 and 3.
                        for (var level = 1; level <= card.maxCardLevel + 1; level++)
                        {
                            trigger.Parameters[level] = FillTriggerValue(template, GetTriggerValues(card, level, isBlitz));
                        }
                    }
                    else if (leader != null)
                    {
                        trigger.Parameters[1] = FillTriggerValue(template, new[] { leader.LeaderValue1, leader.LeaderValue2, leader.LeaderValue3 });
                    }
                }
                // Triggers are edited in place, so the sheet and this map share the same lists.
                triggerDatas[pair.Key] = pair.Value;
            }
        }

        private static string[] GetTriggerValues(CardData card, int level, bool isBlitz)
        {
            var prefix = isBlitz ? "blitzTriggerValue" : "triggerValue";
            var values = new string[3];
            for (var i = 0; i < values.Length; i++)
            {
                // Level 1 reads, for example, triggerValue2; level 3 reads triggerValue2Level2,
                // whose suffix is one below the level.
                var name = level == 1 || card.maxCardLevel + 1 < level ? prefix + (i + 1) : prefix + (i + 1) + "Level" + (level - 1);
                var property = typeof(CardData).GetProperty(name);
                values[i] = property == null ? null : property.GetValue(card, null) as string;
                // A missing level-specific property or a non-string value falls back to the base
                // name, for example triggerValue2.
                if (values[i] == null && level != 1)
                {
                    // 레벨별 값이 없으면 기본 값
                    values[i] = typeof(CardData).GetProperty(prefix + (i + 1))?.GetValue(card, null) as string;
                }
            }
            return values;
        }

        private static Dictionary<string, string> FillTriggerValue(Dictionary<string, string> template, string[] values)
        {
            var parameters = new Dictionary<string, string>();
            foreach (var pair in template)
            {
                var value = pair.Value;
                // Placeholders {0} to {2} map to the three values; a null value leaves its
                // placeholder as written, and a null template value stays null.
                for (var i = 0; value != null && i < values.Length; i++)
                {
                    if (values[i] != null)
                    {
                        // Example: the template "{0}% for {1} turns" with the values "30" and "2"
                        // becomes "30% for 2 turns".
                        value = value.Replace("{" + i + "}", values[i]);
                    }
                }
                parameters[pair.Key] = value;
            }
            return parameters;
        }
    }
}
