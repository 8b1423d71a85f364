using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace EvtaRel.Duel {
    /*
     * 카드가 사용될때 이벤트가 Trigger되는 Condition
     * 이미 처리된 카드도 처리해야 하는지에 따라 처리된 리스트를 갖고 있음.
     */
    public class UseEventCardCondition : Condition {
        public UseEventCardCondition(int sourceCardId, int conditionId, List<PlayerNo> playerList)
            : base(sourceCardId, conditionId) {
            PlayerList = playerList;
            ProcessedIdList = new List<int>();
        }

        [JsonProperty]
        public readonly List<PlayerNo> PlayerList;

        [JsonProperty]
        public List<int> ProcessedIdList { get; set; } // 처리된 카드의 ID

        public override object Clone()
        {
            // The clone shares the same PlayerList instance but gets its own copy of
            // ProcessedIdList, so marking a card processed on one does not affect the other.
            var condition = new UseEventCardCondition(SourceCardId, ConditionId, PlayerList);
            condition.ProcessedIdList = ProcessedIdList.ToList();
            return condition;
        }
    }

    // 특정 카드가 사용됬을때 도발 효과가 발동해 해당 카드의 효과를 대체한다.
    public class ActionCardTauntCondition : UseEventCardCondition {
        public ActionCardTauntCondition(int sourceCardId, int conditionId, List<PlayerNo> playerList)
            : base(sourceCardId, conditionId, playerList) {
            // Holds -1 until an action card uid is assigned.
            TauntAtionCardId = -1;
        }

        public int TauntAtionCardId { get; set; } // 도발해서 사용하는 액션카드의 uid

        public override object Clone()
        {
            // The base Clone is not called, so every field added here must be copied by hand.
            var condition = new ActionCardTauntCondition(SourceCardId, ConditionId, PlayerList);
            condition.TauntAtionCardId = TauntAtionCardId;
            condition.ProcessedIdList = ProcessedIdList.ToList();
            return condition;
        }
    }
}
