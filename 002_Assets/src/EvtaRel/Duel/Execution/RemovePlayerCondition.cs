/*
 * Removes one condition by id from a player. The whole duel is passed to the player's
 * RemoveCondition, so that call can work with more than the player.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    /// <summary>
    /// 플레이어에게서 상태를 지운다.
    /// </summary>
    public class RemovePlayerCondition : ExecutionBase
    {
        [JsonProperty]
        public readonly PlayerNo PlayerNo;
        [JsonProperty]
        public readonly int ConditionId;

        [JsonConstructor]
        public RemovePlayerCondition(PlayerNo playerNo, int conditionId)
        {
            PlayerNo = playerNo;
            ConditionId = conditionId;
        }

        public override void Execute(Duel duel)
        {
            duel.GetPlayer(PlayerNo).RemoveCondition(duel, ConditionId);
        }
    }
}
