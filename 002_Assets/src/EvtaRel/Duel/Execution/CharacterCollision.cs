/*
 * A serializable execution that pairs the combat results of an attacker and a defender. It
 * overrides no Execute, so it only carries these two results.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    class CharacterCollision : ExecutionBase 
    {
        [JsonProperty]
        public readonly CombatCharacterResult AttackerResult;
        [JsonProperty]
        public readonly CombatCharacterResult DefenderResult;

        [JsonConstructor]
        public CharacterCollision(CombatCharacterResult attackerResult, CombatCharacterResult defenderResult)
        {
            AttackerResult = attackerResult;
            DefenderResult = defenderResult;
        }
    }
}
