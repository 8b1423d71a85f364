/*
 * Data-only execution that holds one character slot's combat result. It does not override Execute,
 * so it adds no behaviour of its own.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    public class CombatCharacter : ExecutionBase
    {
        [JsonProperty]
        public readonly CombatPerSlotCharacterResult MainAttackResult;

        [JsonConstructor]
        public CombatCharacter(CombatPerSlotCharacterResult mainAttackResult)
        {
            this.MainAttackResult = mainAttackResult;
        }
    }
} // namespace
