/*
 * Condition that passes as soon as one all-out attack log, from the list the player returns for
 * duel.Turn, holds more card IDs than Count. Logs are judged one at a time and never summed, and
 * an empty list gives false.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvtaRel.Duel.Scenario.Condition
{
    public class IsAlloutAttackCountAtCurrentTurnGreaterThan : ICondition
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public PlayerNo PlayerNo;

        [JsonProperty]
        public int Count;

        public bool Check(EvtaRel.Duel.Duel duel)
        {
            var player = duel.GetPlayer(PlayerNo);
            var alloutAttackList = player.GetActionLogList(ActionLogType.AlloutAttack, duel.Turn);
            foreach (var log in alloutAttackList)
            {
                var alloutAttack = log as AlloutAttackActionLog;
                if (alloutAttack == null) continue;
                // The test is strict: with Count 2, a log of 3 IDs passes and a log of 2 does not.
                if (alloutAttack.CardIdList.Count > Count)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
