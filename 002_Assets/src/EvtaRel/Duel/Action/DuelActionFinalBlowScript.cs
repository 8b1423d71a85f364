/*
 * Debug action that emits one FinalBlow execution for the player number stored at construction.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Action
{

    public class DuelActionFinalBlowScript : DuelActionBase
    {

        /// <summary>
        /// Serialized public copy of the constructor's player number; Process reads this field, so
        /// changing it changes whose FinalBlow is queued.
        /// </summary>
        [JsonProperty] public readonly PlayerNo PlayerNo;

        public DuelActionFinalBlowScript(PlayerNo playerNo_) : base(playerNo_)
        {
            this.PlayerNo = playerNo_;
        }


        public override bool Validate(Duel duel)
        {
            return duel.IsDebugUsable;
        }


        public override List<IExecution> Process(Duel duel)
        {
            var executions = new List<IExecution>();

            executions.Add(new FinalBlow(this.PlayerNo));

            return executions;
        }
    }
}
