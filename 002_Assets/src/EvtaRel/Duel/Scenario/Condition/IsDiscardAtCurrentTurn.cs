/*
 * Scenario condition that passes when the player discarded a card during the current turn,
 * optionally requiring a specific card name.
 */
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
                var actionLog = actionLogBase as DiscardActionLog;
                if (actionLog != null)
                {
                    var cardId = actionLog.CardId;
                    var name = duel.FindCardDesc(cardId).Name;
                    // When CardName.IsNullOrEmpty() holds, the name test passes, so any discard
                    // this turn counts; otherwise the names must match exactly.
                    bool nameJudgement = CardName.IsNullOrEmpty() || name == CardName;
                    // Entries are also checked against duel.Turn, so only entries stamped with the
                    // current turn qualify.
                    var turnJudgement = actionLog.Turn == duel.Turn;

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
