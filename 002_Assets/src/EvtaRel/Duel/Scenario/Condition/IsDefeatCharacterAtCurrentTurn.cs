/*
 * Scenario condition like IsDefeatCharacter, but limited to the current turn because the defeat
 * log is queried for duel.Turn only.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvtaRel.Duel.Scenario.Condition
{
	public class IsDefeatCharacterAtCurrentTurn : ICondition
	{
		[JsonProperty]
		public string CharacterName;

		[JsonProperty]
		[JsonConverter(typeof(StringEnumConverter))]
		public PlayerNo PlayerNo;

		public IsDefeatCharacterAtCurrentTurn()
		{
		}

		public bool Check(Duel duel)
		{
			var player = duel.GetPlayer (PlayerNo);
			var actionLogList = player.GetActionLogList (ActionLogType.Defeat, duel.Turn);
			foreach (var actionLogBase in actionLogList)
			{
                var actionLog =  actionLogBase as DefeatActionLog;
                if (actionLog != null)
				{
					// Unresolved card ids are passed over; the first entry whose card has exactly
					// CharacterName returns true, and otherwise the result is false.
					var cardDesc = duel.FindCardDesc(actionLog.CardId);
                    if(cardDesc != null && cardDesc.Name == CharacterName) {
						return true;
					}
				}
			}

			return false;
		}
	}
}
