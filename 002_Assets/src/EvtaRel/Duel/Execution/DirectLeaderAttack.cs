/*
 * Data-only execution that describes a direct attack on a leader. It holds a player number and the
 * per-slot leader combat result, and does not override Execute.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    public class DirectLeaderAttack : ExecutionBase
    {
        [JsonProperty]
        public readonly PlayerNo PlayerNo;

        [JsonProperty]
        public readonly CombatPerSlotLeaderResult CombatPerSlotLeaderResult;

        public DirectLeaderAttack(PlayerNo playerNo, CombatPerSlotLeaderResult combatPerSlotLeaderResult)
        {
            this.PlayerNo = playerNo;
            this.CombatPerSlotLeaderResult = combatPerSlotLeaderResult;
        }
    }
} // namespace
