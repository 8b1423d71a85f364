using System.Collections.Generic;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    /// <summary>
    /// 협공: 여러 캐릭터가 한 적을 차례로 공격한 결과를 연출에 넘긴다. 듀얼의 변화는 뒤따르는 각 결과의 SlotExecutions 가 한다.
    /// </summary>
    public class PincerAttack : ExecutionBase
    {
        [JsonProperty]
        public readonly List<CombatPerSlotCharacterResult> AttackResults;

        [JsonConstructor]
        public PincerAttack(List<CombatPerSlotCharacterResult> attackResults)
        {
            this.AttackResults = attackResults;
        }
    }
}
