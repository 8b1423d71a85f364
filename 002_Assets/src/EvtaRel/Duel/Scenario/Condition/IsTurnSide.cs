/*
 * Scenario condition that passes when the duel's TurnSide equals PlayerNo, which JSON stores by
 * its enum name.
 */
using EvtaRel.Duel;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
namespace EvtaRel.Duel.Scenario.Condition {
    public class IsTurnSide : ICondition
    {
        [JsonProperty, JsonConverter(typeof(StringEnumConverter))]
        public PlayerNo PlayerNo;

        public IsTurnSide()
        {
        }

        public bool Check(Duel duel)
        {
            return duel.TurnSide == PlayerNo;
        }
    }
}
