using System.Collections.Generic;
using Newtonsoft.Json;
using EvtaRel.Duel.Execution;

namespace EvtaRel.Duel {
    /// <summary>
    /// 기준 캐릭터(MainTargetId)의 위치에 따라 효과 범위가 정해지는 영역 상태.
    /// 전장이 바뀔 때마다 각 캐릭터가 범위 안에 들어왔는지/나갔는지 UpdateAreaCondition 으로 다시 따진다.
    /// </summary>
    public abstract class EnhanceBySourcePosition : AreaCondition {
        [JsonProperty]
        public readonly int MainTargetId;

        protected EnhanceBySourcePosition(int sourceId, int conditionId, int mainTargetId)
            : base(sourceId, conditionId, new List<SlotEnum>(), null) {
            MainTargetId = mainTargetId;
        }

        /// <summary>
        /// 한 캐릭터에 대해 범위 안/밖을 다시 따져 필요한 Execution 을 만든다.
        /// </summary>
        public virtual List<IExecution> UpdateAreaCondition(Duel duel, Slot sourceSlot, Slot targetSlot, int targetCardId) {
            return new List<IExecution>();
        }

        public override List<IExecution> UpdateAreaCondition(Duel duel) {
            var executions = new List<IExecution>();
            var sourceSlot = duel.Battlefield.FindSlot(MainTargetId);
            if (sourceSlot == null) {
                return executions;
            }
            foreach (var slot in duel.Battlefield.GetCharacterSlots()) {
                executions.AddRange(UpdateAreaCondition(duel, sourceSlot, slot, slot.GetCharacter().CardId));
            }
            return executions;
        }

        public override bool IsInside(Duel duel, Slot sourceSlot, Slot slot, int targetCardId) {
            return sourceSlot != slot;
        }
    }
}
