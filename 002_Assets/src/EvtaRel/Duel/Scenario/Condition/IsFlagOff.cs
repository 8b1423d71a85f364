/*
 * Scenario condition that passes while the given duel-wide flag is not set; JSON stores the flag
 * by its enum name.
 */
using EvtaRel.Duel;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
namespace EvtaRel.Duel.Scenario.Condition
{
    public class IsFlagOff : ICondition
    {
        [JsonProperty, JsonConverter(typeof(StringEnumConverter))]
        public DuelFlag Flag;

        public IsFlagOff()
        {
        }

        public bool Check(Duel duel)
        {
            return !duel.HasFlag(Flag);
        }
    }
}
