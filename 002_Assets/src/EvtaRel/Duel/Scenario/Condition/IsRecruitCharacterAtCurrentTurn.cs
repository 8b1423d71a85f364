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
				var a = actionLogBase as RecruitActionLog;
				if (a != null)
				{
					var cardId = a.CardId;
					var name = duel.FindCardDesc (cardId).Name;
					bool nameJugement = CardName.IsNullOrEmpty () || name == CardName;
					bool slotEnumJudgement = !this.SlotEnum.HasValue || a.SlotEnum == this.SlotEnum;
					var turnJugement = a.Turn == duel.Turn;

					if (nameJugement && slotEnumJudgement && turnJugement) {
						return true;
					} 
				}
			}

			return false;
		}
	}
}
