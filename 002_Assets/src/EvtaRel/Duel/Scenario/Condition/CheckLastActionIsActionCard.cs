/*
 * Scenario condition that passes when the player's action-card log for the configured turn has an
 * entry matching the card name and an optional slot. Entries of other subtypes in the list are
 * skipped by the cast.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvtaRel.Duel.Scenario.Condition
{
	public class CheckLastActionIsActionCard : ICondition
	{
		[JsonProperty]
		public string CardName;

		[JsonProperty]
		public PlayerNo PlayerNo;

		[JsonProperty]
		public int Turn;

        /// <summary>
        /// Null, or absent in JSON, means any slot matches; when set, the value is read as the enum
        /// member name.
        /// </summary>
        [JsonProperty]
		[JsonConverter(typeof(StringEnumConverter))]
		public SlotEnum? SlotEnum;

		public CheckLastActionIsActionCard()
		{
		}

		public bool Check(Duel duel)
		{
			var player = duel.GetPlayer (PlayerNo);
			var actionLogList = player.GetActionLogList (ActionLogType.ActionCard, Turn);
			foreach (var actionLogBase in actionLogList)
			{
				var actionLog = actionLogBase as ActionCardActionLog;
				if (actionLog != null)
				{
					var cardId = actionLog.CardId;
					var name = duel.FindCardDesc (cardId).Name;
					var nameJudgement = name == this.CardName;
					var slotEnumJudgement = (!this.SlotEnum.HasValue || actionLog.SlotEnum == this.SlotEnum);
					// The turn is checked again on each entry, so only entries whose own Turn
					// equals the configured Turn can match.
					var turnJudgement = actionLog.Turn == this.Turn;


					if (nameJudgement && slotEnumJudgement && turnJudgement) {
						return true;
					} 
				}
			}

            return false;
		}
	}
}
