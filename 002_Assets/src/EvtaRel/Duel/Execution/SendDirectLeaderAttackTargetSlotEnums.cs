/*
 * Carries a player number and a list of slot enums as JSON-serialized data for one execution. Its
 * Execute body is empty, so running it leaves the duel state unchanged.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    internal class SendDirectLeaderAttackTargetSlotEnums : ExecutionBase
    {
        [JsonProperty]
        public readonly PlayerNo PlayerNo;
        [JsonProperty]
        public readonly List<SlotEnum> SlotEnums;

        public SendDirectLeaderAttackTargetSlotEnums(PlayerNo playerNo, List<SlotEnum> slotEnums)
        {
            this.PlayerNo = playerNo;
            this.SlotEnums = slotEnums;
        }

        #region Implementation of IExecution
        public override void Execute(Duel duel)
        {
        }
        #endregion
    }
}
