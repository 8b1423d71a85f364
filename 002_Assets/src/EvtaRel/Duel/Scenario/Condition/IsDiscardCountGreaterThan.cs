/*
 * Scenario condition that passes when the player has more DiscardCard records than Count.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvtaRel.Duel.Scenario.Condition
{
	public class IsDiscardCountGreaterThan : ICondition
	{
		[JsonProperty]
		public PlayerNo PlayerNo;

		[JsonProperty]
		public int Count;

		public IsDiscardCountGreaterThan()
		{
		}

		public bool Check(Duel duel)
		{
			var player = duel.GetPlayer (PlayerNo);
			var keys = new List<string>(new string[] {
				"DiscardCard"
			});

			var dicardCards = player.UseCardRecords.GetList(keys);

			// The comparison is strict: Count 2 needs at least three records, and Count 0 needs
			// one.
			return dicardCards.Count > Count;
		}
	}
}
