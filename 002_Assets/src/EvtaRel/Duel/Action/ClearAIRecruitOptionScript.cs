/*
 * Debug action that queues a clear of AI recruit options for a chosen player.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;
using Sirenix.OdinInspector;
using Newtonsoft.Json.Converters;

namespace EvtaRel.Duel.Action
{
    public class ClearAIRecruitOptionScript : DuelActionBase
    {
        [JsonProperty(ItemConverterType = typeof(StringEnumConverter))]
        private readonly PlayerNo aiPlayerNo;

        public ClearAIRecruitOptionScript(PlayerNo playerNo, PlayerNo aiPlayerNo) : base(playerNo)
        {
            // The base playerNo is the player issuing the action, while aiPlayerNo is the one the
            // execution targets, and the two can differ.
            this.aiPlayerNo = aiPlayerNo;
        }

        public override bool Validate(Duel duel)
        {
            return duel.IsDebugUsable;
        }

        public override List<IExecution> Process(Duel duel)
        {
            var executions = new List<IExecution>();
            executions.Add(new ClearAIRecruitOption(this.aiPlayerNo));
            return executions;
        }
    }
}
