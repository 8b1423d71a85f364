/*
 * Scenario condition that passes when the battlefield slot named by SlotEnum holds no character,
 * meaning GetCharacter returns null.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvtaRel.Duel.Scenario.Condition
{
	public class IsEmptySlot : ICondition
	{
		[JsonProperty]
		[JsonConverter(typeof(StringEnumConverter))]
		public SlotEnum SlotEnum;

		public IsEmptySlot()
		{
		}

		public bool Check(Duel duel)
		{
			return duel.Battlefield.GetSlot (SlotEnum).GetCharacter() == null;
		}
	}
}
