using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Melvezo;

namespace EvtaRel.Duel.Scenario.Condition
{
    public class IsDiscardAtCurrentTurn : ICondition
    {
        [JsonProperty]
        public string CardName;

        [JsonProperty]
        public PlayerNo PlayerNo;

        public IsDiscardAtCurrentTurn()
        {
        }

        public bool Check(Duel duel)
        {
            var player = duel.GetPlayer(PlayerNo);
            var actionLogList = player.GetActionLogList(ActionLogType.Discard, duel.Turn);
            foreach (var actionLogBase in actionLogList)
            {
                var a = actionLogBase as DiscardActionLog;
                if (a != null)
                {
                    var cardId = a.CardId;
                    var name = duel.FindCardDesc(cardId).Name;
                    bool nameJudgement = CardName.IsNullOrEmpty() || name == CardName;
                    var turnJudgement = a.Turn == duel.Turn;

                    if (nameJudgement && turnJudgement)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

    }
}
