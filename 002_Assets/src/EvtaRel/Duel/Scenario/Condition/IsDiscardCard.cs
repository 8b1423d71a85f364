/*
 * Scenario condition that passes when the player's DiscardCard records contain the given card
 * name.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvtaRel.Duel.Scenario.Condition
{
	public class IsDiscardCard : ICondition
	{
		[JsonProperty]
		public PlayerNo playerNo;

		[JsonProperty]
		public string CardName;

		public IsDiscardCard()
		{
		}

		public bool Check(Duel duel)
		{
            var player = duel.GetPlayer(playerNo);
			var keys = new List<string>(new string[] {
				"DiscardCard"
			});

			var dicardCards = player.UseCardRecords.GetList(keys);

			// Records are compared as raw strings, with no id parsing as in the all-out-attack
			// checks.
			return dicardCards.Contains(this.CardName);
		}
	}
}
