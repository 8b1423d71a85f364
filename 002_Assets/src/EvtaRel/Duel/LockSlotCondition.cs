using Newtonsoft.Json;

namespace EvtaRel.Duel {
    /// <summary>
    /// 잠긴 슬롯: 모집/이동할 수 없고 빈 슬롯으로 치지 않는다 (Slot.IsLocked).
    /// </summary>
    public class LockSlotCondition : SlotCondition {
        [JsonConstructor]
        public LockSlotCondition(int sourceId, int conditionId, int? duration)
            : base(sourceId, conditionId, duration, ConditionType.Normal) {
        }

        public override object Clone() {
            return new LockSlotCondition(SourceId, ConditionId, Duration) { ElapsedTurn = ElapsedTurn, ProcessTurn = ProcessTurn };
        }
    }
}
