using Newtonsoft.Json;

namespace EvtaRel.Duel
{
    /// <summary>
    /// 지친 상태 (전열 공격 뒤 몇 턴). 지친 캐릭터는 충전되지 않은 것으로 본다 (ChargedCharacter/NotChargedCharacter 필터).
    /// </summary>
    public class ExhaustCondition : Condition
    {
        [JsonConstructor]
        public ExhaustCondition(int sourceCardId, int conditionId, int? duration)
            : base(sourceCardId, conditionId, duration)
        {
        }

        public override object Clone()
        {
            return new ExhaustCondition(SourceCardId, ConditionId, Duration) { ElapsedTurn = ElapsedTurn, ProcessTurn = ProcessTurn };
        }
    }
}
