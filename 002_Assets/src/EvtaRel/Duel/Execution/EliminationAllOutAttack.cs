/*
 * Record-only execution for the elimination all-out attack. It carries the per-slot combat results
 * for presentation but does not apply any of them to the duel itself.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    /// <summary>
    /// 섬멸전: 플레이어(PlayerNo)의 총공격 결과들 (연출 기록)
    /// </summary>
    public class EliminationAllOutAttack : ExecutionBase
    {
        [JsonProperty]
        public readonly PlayerNo PlayerNo;

        [JsonProperty]
        public readonly List<CombatPerSlotCharacterResult> CombatPerSlotResults;

        [JsonConstructor]
        public EliminationAllOutAttack(PlayerNo playerNo, List<CombatPerSlotCharacterResult> combatPerSlotResults)
        {
            PlayerNo = playerNo;
            CombatPerSlotResults = combatPerSlotResults;
        }
    }
}
