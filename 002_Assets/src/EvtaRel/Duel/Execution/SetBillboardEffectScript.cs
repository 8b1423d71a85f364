/*
 * Pairs a battlefield slot with an effect name as serialized data. Its Execute override makes no
 * change to the duel.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    internal class SetBillboardEffectScript : ExecutionBase
    {
        [JsonProperty]
        public readonly SlotEnum SlotEnum;

        [JsonProperty]
        public readonly string EffectName;

        [JsonConstructor]
        public SetBillboardEffectScript(SlotEnum slotEnum, string effectName)
        {
            SlotEnum = slotEnum;
            EffectName = effectName;
        }

        public override void Execute(Duel duel)
        {
        }
    }
}
