/*
 * Wraps one per-slot character combat result in a public field. Execute changes no duel state, so
 * only code that reads AttackResult uses it.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    public class CombatEachOther : ExecutionBase
    {
        [JsonProperty]
        public readonly CombatPerSlotCharacterResult AttackResult;

        public CombatEachOther(CombatPerSlotCharacterResult attackResult)
        {
            this.AttackResult = attackResult;
        }

        public override void Execute(Duel duel)
        {
            //演出ですべて追っているのであとは不必要
        }
    }
}
