/*
 * Scenario condition that passes when the character in the given battlefield slot is controlled by
 * the configured player.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvtaRel.Duel.Scenario.Condition
{
	public class IsSlotController : ICondition
	{
		[JsonProperty]
		[JsonConverter(typeof(StringEnumConverter))]
		public SlotEnum SlotEnum;

		[JsonProperty]
		[JsonConverter(typeof(StringEnumConverter))]
		public PlayerNo Controller;

		public IsSlotController()
		{
		}

		public bool Check(Duel duel)
		{
			Character chara = duel.Battlefield.GetSlot (SlotEnum).GetCharacter ();
			// An empty slot gives false for either controller.
			return chara != null && chara.Controller == Controller;
		}
	}
}
