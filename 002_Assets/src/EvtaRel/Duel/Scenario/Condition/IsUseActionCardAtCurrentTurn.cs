/*
 * Scenario condition that passes when the player used an action card during the current turn,
 * optionally filtered by card name and by slot.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Melvezo;

namespace EvtaRel.Duel.Scenario.Condition
{
    public class IsUseActionCardAtCurrentTurn : ICondition
    {

        [JsonProperty]
        public string CardName;

        [JsonProperty]
        public PlayerNo PlayerNo;

        [JsonProperty]
        [JsonConverter(typeof(StringEnumConverter))]
        public SlotEnum? SlotEnum;

 
        public IsUseActionCardAtCurrentTurn()
		{
		}

		public bool Check(Duel duel)
		{
			var player = duel.GetPlayer (PlayerNo);
            var actionLogList = player.GetActionLogList(ActionLogType.ActionCard, duel.Turn);
			foreach (var actionLogBase in actionLogList)
			{
                var actionLog = actionLogBase as ActionCardActionLog;
				if (actionLog != null)
				{
					var cardId = actionLog.CardId;
					var name = duel.FindCardDesc (cardId).Name;
                    // If CardName.IsNullOrEmpty() holds, any card passes the name test; otherwise
                    // the resolved name must match exactly.
                    bool nameJudgement = this.CardName.IsNullOrEmpty () || name == this.CardName;
                    // A null SlotEnum accepts any slot, while a set one must equal the slot stored
                    // in the log entry.
                    bool slotEnumJudgement = !this.SlotEnum.HasValue || (actionLog.SlotEnum == this.SlotEnum);
					// Entries must also carry the current turn, and the first entry passing all
					// three tests returns true.
					var turnJudgement = actionLog.Turn == duel.Turn;

                    if (nameJudgement && slotEnumJudgement && turnJudgement)
                    {
						return true;
					} 
				}
			}

			return false;
		}
	}
}
