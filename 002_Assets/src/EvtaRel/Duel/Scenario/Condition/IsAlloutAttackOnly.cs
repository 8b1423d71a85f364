/*
 * Scenario condition that reverses the subset test of IsAlloutAttack: it passes when every
 * recorded all-out-attack card name is listed in CardNames.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvtaRel.Duel.Scenario.Condition
{
	public class IsAlloutAttackOnly : ICondition
	{
		[JsonProperty]
		public List<string> CardNames;

		[JsonProperty]
		public PlayerNo PlayerNo;

		public IsAlloutAttackOnly()
		{
		}

		public bool Check(Duel duel)
		{
			var player = duel.GetPlayer (PlayerNo);
			var keys = new List<string>(new string[] {
				"AllOutAttack"
			});

			var useCards = player.UseCardRecords.GetList(keys);
			var useCardNames = new List<string>();
			foreach (var cardName in useCards)
			{
				int cardId;
				if (int.TryParse(cardName, out cardId))
				{
					useCardNames.Add(duel.GetCardName(cardId));
				}
			}

			// Each used name must be allowed: CardNames {A, B} passes uses {A} but fails {A, C},
			// and no records at all passes.
			foreach (var requiredName in useCardNames)
			{
				if (!CardNames.Contains(requiredName))
				{
					return false;
				}
			}

			return true;
		}
	}
}
