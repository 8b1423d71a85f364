/*
 * Condition that passes when any one all-out attack log the player returns for duel.Turn recorded
 * Damage strictly above the Damage field. Each log is compared separately, so two hits of 300
 * against Damage 500 give false.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvtaRel.Duel.Scenario.Condition
{
    public class IsAlloutAttackDamageAtCurrentTurnGreaterThan : ICondition
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public PlayerNo PlayerNo;

        [JsonProperty]
        public int Damage;

        public bool Check(EvtaRel.Duel.Duel duel)
        {
            var player = duel.GetPlayer(PlayerNo);
            var alloutAttackList = player.GetActionLogList(ActionLogType.AlloutAttack, duel.Turn);
            foreach (var log in alloutAttackList)
            {
                var alloutAttack = log as AlloutAttackActionLog;
                if (alloutAttack == null) continue;
                if (alloutAttack.Damage > Damage)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
