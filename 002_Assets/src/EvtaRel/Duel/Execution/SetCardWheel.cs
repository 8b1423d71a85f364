/*
 * Records a player's card-wheel ID list as an execution. Execute leaves the duel unchanged, so the
 * list is only passed along to whatever reads the executions.
 */
using JsonConstructor = Newtonsoft.Json.JsonConstructorAttribute;
using JsonProperty = Newtonsoft.Json.JsonPropertyAttribute;
using System.Collections.Generic;

namespace EvtaRel.Duel.Execution
{
    class SetCardWheel : ExecutionBase
    {
        [JsonProperty] public readonly PlayerNo Player;
        [JsonProperty] public readonly List<int> CardIdList;

        [JsonConstructor]
        public SetCardWheel(PlayerNo playerNo, List<int> cardIdList)
        {
            Player = playerNo;
            this.CardIdList = cardIdList;
        }

        public override void Execute(Duel duel)
        {
        }
    }
}
