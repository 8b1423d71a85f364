/*
 * Debug action that sets how many recruits the AI of a given player makes, by emitting one
 * SetAIRecruitCount execution.
 */
using EvtaRel.Duel.Execution;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvtaRel.Duel.Action
{
    public class SetAIRecruitCountScript : DuelActionBase
    {
        /// <summary>
        /// The target is aiPlayerNo, which may differ from the acting playerNo passed to the base
        /// class.
        /// </summary>
        [JsonProperty(ItemConverterType = typeof(StringEnumConverter))] private readonly PlayerNo aiPlayerNo;
        [JsonProperty] private readonly int recruitCount;

        public SetAIRecruitCountScript(PlayerNo playerNo, PlayerNo aiPlayerNo, int recruitCount) : base(playerNo)
        {
            this.aiPlayerNo = aiPlayerNo;
            this.recruitCount = recruitCount;
        }

        public override bool Validate(Duel duel)
        {
            return duel.IsDebugUsable;
        }

        public override List<IExecution> Process(Duel duel)
        {
            var executions = new List<IExecution>();

            executions.Add(new SetAIRecruitCount(aiPlayerNo, recruitCount));

            return executions;
        }
    }
}
