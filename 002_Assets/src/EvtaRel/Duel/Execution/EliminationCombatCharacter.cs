using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    /// <summary>
    /// 섬멸전의 캐릭터끼리 전투 연출. HP 변화는 결과의 SlotExecutions 가 따로 한다.
    /// </summary>
    public class EliminationCombatCharacter : ExecutionBase
    {
        [JsonProperty]
        public readonly CombatPerSlotCharacterResult MainAttackResult;

        [JsonConstructor]
        public EliminationCombatCharacter(CombatPerSlotCharacterResult mainAttackResult)
        {
            MainAttackResult = mainAttackResult;
        }

        public bool OverrideDuration { get; set; }
    }
}
