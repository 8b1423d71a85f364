/*
 * Scenario condition that passes when a single all-out-attack log entry of the current turn
 * includes every card in CardNames.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvtaRel.Duel.Scenario.Condition
{
	public class IsAlloutAttackAtCurrentTurn: ICondition
	{
		[JsonProperty]
		public List<string> CardNames;

		[JsonProperty]
		public PlayerNo PlayerNo;

		public IsAlloutAttackAtCurrentTurn()
		{
		}

		public bool Check(Duel duel)
		{
			var player = duel.GetPlayer (PlayerNo);
			var actionLogList = player.GetActionLogList (ActionLogType.AlloutAttack, duel.Turn);
			foreach (var actionLogBase in actionLogList)
			{
				var actionLog = actionLogBase as AlloutAttackActionLog;
				if (actionLog != null)
				{
					// Names are gathered per entry, so cards split across two attacks in the same
					// turn do not combine into a match.
					var names = new List<string> ();
					foreach (var cardId in actionLog.CardIdList) {
						names.Add (duel.GetCardName(cardId));
					}

					var isAlloutAttack = true;
					foreach (var reqName in CardNames) {
						if (!names.Contains (reqName)) {
							isAlloutAttack = false;
							break;
						}
					}

					// With an empty CardNames any one all-out-attack entry this turn is enough;
					// with no entries the result is false.
					if (isAlloutAttack) {
						return true;
					} 
				}
			}

			return false;
		}
	}
}
