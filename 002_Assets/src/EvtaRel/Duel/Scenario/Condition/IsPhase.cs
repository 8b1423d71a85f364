/*
 * Scenario condition that passes when the duel's current phase equals Phase, which JSON stores by
 * its enum name.
 */
using EvtaRel.Duel;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
namespace EvtaRel.Duel.Scenario.Condition
{

    public class IsPhase : ICondition
    {
        [JsonProperty, JsonConverter(typeof(StringEnumConverter))]
        public Phase Phase;

        public IsPhase()
        {
        }

        public bool Check(Duel duel)
        {
            return duel.Phase == Phase;
        }
    }
}
