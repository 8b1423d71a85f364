/*
 * Holds a list of per-slot combat results as a public field. Execute leaves the duel state
 * untouched, so the data matters only to code that reads CombatResultList.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace EvtaRel.Duel.Execution
{
    public class BlitzCombat : ExecutionBase
    {
        [JsonProperty]
        public readonly List<ICombatPerSlotResult> CombatResultList;

        [JsonConstructor]
        public BlitzCombat(List<ICombatPerSlotResult> combatResultList)
        {
            CombatResultList = combatResultList;
        }

        public override void Execute(Duel duel)
        {
            // 演出が実際の結果を反映。
        }
    }
}
