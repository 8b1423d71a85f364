/*
 * Carries the per-slot combat results as an execution. Execute applies nothing to the duel, so the
 * results only travel along with the other executions.
 */
using System.Collections.Generic;
using JsonConstructor = Newtonsoft.Json.JsonConstructorAttribute;
using JsonProperty = Newtonsoft.Json.JsonPropertyAttribute;

namespace EvtaRel.Duel.Execution
{
    public class SlotMachineCombat : ExecutionBase
    {
        [JsonProperty] public readonly List<ICombatPerSlotResult> CombatResultList;

        [JsonConstructor]
        public SlotMachineCombat(List<ICombatPerSlotResult> combatResultList)
        {
            this.CombatResultList = combatResultList;
        }

        public override void Execute(Duel duel)
        {
        }
    }
}
