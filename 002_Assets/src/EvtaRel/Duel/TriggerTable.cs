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

        public TriggerTable(IEnumerable<TriggerData> triggerDatas)
        {
            this.triggerDatas = triggerDatas.GroupBy(data => data.Name).ToDictionary(group => group.Key, group => group.ToList());
        }

        public TriggerTable(Dictionary<string, List<TriggerData>> triggerDatas)
        {
            this.triggerDatas = triggerDatas ?? new Dictionary<string, List<TriggerData>>();
        }

        public List<TriggerData> GetTriggerDatas(string cardName)
        {
            List<TriggerData> datas;
            if (cardName == null || triggerDatas.TryGetValue(cardName, out datas) == false)
            {
                return null;
            }
            return datas;
        }
    }
}
