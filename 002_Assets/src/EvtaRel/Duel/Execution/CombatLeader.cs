/*
 * A serializable execution that carries one CombatPerSlotLeaderResult.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    class CombatLeader : ExecutionBase 
    {
		[JsonProperty]
		public readonly CombatPerSlotLeaderResult SlotCombatResult;

        public CombatLeader(CombatPerSlotLeaderResult slotCombatResult)
        {
			SlotCombatResult = slotCombatResult;
        }
    }
}
