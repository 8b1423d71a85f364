/*
 * Log-only record of a battle-line attack that keeps which player attacked, the names of the
 * attacking cards and the damage dealt. It overrides no Execute, so it changes no duel state here.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    /// <summary>
    /// 전열 공격(공격한 카드들, 피해)을 듀얼 로그에 남긴다 (연출 기록)
    /// </summary>
    public class RecordBattleLineAttackDuelLog : ExecutionBase
    {
        [JsonProperty]
        public readonly PlayerNo PlayerNo;

        [JsonProperty]
        public readonly List<string> CardNameList;

        [JsonProperty]
        public readonly int Damage;

        [JsonConstructor]
        public RecordBattleLineAttackDuelLog(PlayerNo playerNo, List<string> cardNameList, int damage)
        {
            PlayerNo = playerNo;
            CardNameList = cardNameList;
            Damage = damage;
        }
    }
}
