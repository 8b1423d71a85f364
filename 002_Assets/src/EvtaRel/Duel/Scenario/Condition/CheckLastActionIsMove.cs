/*
 * Scenario condition that passes when the player's move log for the configured turn contains a
 * move of the named character into the given slot.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvtaRel.Duel.Scenario.Condition
{
	public class CheckLastActionIsMove : ICondition
	{
		[JsonProperty]
		public string CharacterName;

		[JsonProperty]
		public PlayerNo PlayerNo;

		[JsonProperty]
		public int Turn;

		/// <summary>
		/// Unlike the action-card and recruit checks, the slot here is required, and every match
		/// must equal it exactly.
		/// </summary>
		[JsonProperty]
		[JsonConverter(typeof(StringEnumConverter))]
		public SlotEnum SlotEnum;

		public CheckLastActionIsMove()
		{
		}

		public bool Check(Duel duel)
		{
			var player = duel.GetPlayer (PlayerNo);
			var actionLogList = player.GetActionLogList (ActionLogType.Move, Turn);
			foreach (var actionLogBase in actionLogList)
			{
				var actionLog = actionLogBase as MoveActionLog;
				if (actionLog != null)
				{
					var cardId = actionLog.CardId;
					var name = duel.FindCardDesc (cardId).Name;
					var nameJudgement = name == CharacterName;
					var slotEnumJudgement = actionLog.SlotEnum == SlotEnum;
					var turnJudgement = actionLog.Turn == Turn;


					// Returns on the first entry that meets all three tests; an empty log yields
					// false.
					if (nameJudgement && slotEnumJudgement && turnJudgement) {
						return true;
					} 
				}
			}

			return false;
		}
	}
}
