/*
 * Scenario condition that passes when the player recruited a character during the current turn,
 * optionally filtered by card name and by slot.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Melvezo;

namespace EvtaRel.Duel.Scenario.Condition
{
	public class IsRecruitCharacterAtCurrentTurn : ICondition
	{
		[JsonProperty]
		public string CardName;

		[JsonProperty]
		public PlayerNo PlayerNo;

		[JsonProperty]
		[JsonConverter(typeof(StringEnumConverter))]
		public SlotEnum? SlotEnum;

		public IsRecruitCharacterAtCurrentTurn()
		{
		}

		public bool Check(Duel duel)
		{
			var player = duel.GetPlayer (PlayerNo);
			var actionLogList = player.GetActionLogList (ActionLogType.Recruit, duel.Turn);
			foreach (var actionLogBase in actionLogList)
			{
				var actionLog = actionLogBase as RecruitActionLog;
				if (actionLog != null)
				{
					var cardId = actionLog.CardId;
					var name = duel.FindCardDesc (cardId).Name;
					// When CardName.IsNullOrEmpty() holds, any recruited card passes the name
					// test; a null SlotEnum likewise accepts any slot.
					bool nameJudgement = CardName.IsNullOrEmpty () || name == CardName;
					bool slotEnumJudgement = !this.SlotEnum.HasValue || actionLog.SlotEnum == this.SlotEnum;
					// Entries must also carry the current turn, so a recruit logged under another
					// turn never matches.
					var turnJudgement = actionLog.Turn == duel.Turn;

					if (nameJudgement && slotEnumJudgement && turnJudgement) {
						return true;
					} 
				}
			}

			return false;
		}
	}
}
