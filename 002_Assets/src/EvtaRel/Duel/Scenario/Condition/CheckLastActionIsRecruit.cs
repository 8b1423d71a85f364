/*
 * Scenario condition that passes when the player's recruit log for the configured turn holds a
 * recruit of the named character, optionally limited to one slot.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvtaRel.Duel.Scenario.Condition
{
	public class CheckLastActionIsRecruit : ICondition
	{
		[JsonProperty]
		public string CharacterName;

		[JsonProperty]
		public PlayerNo PlayerNo;

		[JsonProperty]
		public int Turn;

		/// <summary>
		/// Left null, any slot is accepted; the name must still match exactly, because this check
		/// has no empty-name wildcard.
		/// </summary>
		[JsonProperty]
		[JsonConverter(typeof(StringEnumConverter))]
		public SlotEnum? SlotEnum;

		public CheckLastActionIsRecruit()
		{
		}

		public bool Check(Duel duel)
		{
			var player = duel.GetPlayer (PlayerNo);
			var actionLogList = player.GetActionLogList (ActionLogType.Recruit, Turn);
			foreach (var actionLogBase in actionLogList)
			{
				var actionLog = actionLogBase as RecruitActionLog;
				if (actionLog != null)
				{
					var cardId = actionLog.CardId;
					var name = duel.FindCardDesc (cardId).Name;
					var nameJudgement = name == CharacterName;
					var slotEnumJudgement = !SlotEnum.HasValue || actionLog.SlotEnum == SlotEnum;
					// Turn is both the query key and a per-entry filter, so entries from other
					// turns never match.
					var turnJudgement = actionLog.Turn == Turn;


					if (nameJudgement && slotEnumJudgement && turnJudgement) {
						return true;
					} 
				}
			}

			return false;
		}
	}
}
