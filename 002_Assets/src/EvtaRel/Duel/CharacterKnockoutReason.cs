/*
 * An immutable record of why a character was knocked out. The reason is serialized as its enum
 * name, and attackerId may be null.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel
{
    public class CharacterKnockoutReason
    {
        [JsonProperty, JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
		public readonly KnockoutReason reason;
		public readonly int? attackerId;

        [JsonConstructor]
        public CharacterKnockoutReason(KnockoutReason reason, int? attackerId)
        {
			this.reason = reason;
			this.attackerId = attackerId;
        }
    }
}
