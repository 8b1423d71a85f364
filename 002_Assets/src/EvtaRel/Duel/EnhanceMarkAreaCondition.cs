/*
 * Adds a queue of target card ids to the shared area-condition state, serialized with it. Clone
 * builds a new queue and a new effect card list, so changes to the copy do not touch this
 * instance's queue or list.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace EvtaRel.Duel {
    /// <summary>
    /// 강화 표식이 떨어진 캐릭터들을 차례로 모아 두는 영역 상태 (SetEnhanceMarkAreaConditionValue 가 넣고 DequeueEnhanceMarkConditionValue 가 꺼낸다).
    /// </summary>
    public class EnhanceMarkAreaCondition : AreaCondition {
        [JsonConstructor]
        public EnhanceMarkAreaCondition(int sourceId, int conditionId, List<SlotEnum> area, int? duration, Queue<int> targetIdList)
            : base(sourceId, conditionId, area, duration) {
            // A null queue, from JSON or from a caller, becomes an empty one, so the queue
            // operations never see null.
            TargetIdList = targetIdList ?? new Queue<int>();
        }

        [JsonProperty]
        public Queue<int> TargetIdList { get; private set; }

        public override object Clone() {
            var condition = new EnhanceMarkAreaCondition(SourceId, ConditionId, Area, Duration, new Queue<int>(TargetIdList));
            // ElapsedTurn and EffectCardList are not constructor arguments, so Clone sets them
            // after construction.
            condition.ElapsedTurn = ElapsedTurn;
            condition.EffectCardList = EffectCardList.ToList();
            return condition;
        }
    }
}
