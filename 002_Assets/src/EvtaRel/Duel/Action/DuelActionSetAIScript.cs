/*
 * Debug action that switches the AI mode of the player given by aiPlayerNo through a single SetAI
 * execution.
 */
using EvtaRel.Duel.AI;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;

namespace EvtaRel.Duel.Action
{
    public class SetAIScript : DuelActionBase
    {
        [JsonProperty(ItemConverterType = typeof(StringEnumConverter))] private readonly AIMode aiMode;
        [JsonProperty(ItemConverterType = typeof(StringEnumConverter))] private readonly PlayerNo aiPlayerNo;

        public SetAIScript(PlayerNo playerNo, PlayerNo aiPlayerNo, AIMode aiMode) : base(playerNo)
        {
            this.aiPlayerNo = aiPlayerNo;
            this.aiMode = aiMode;
        }

        public override bool Validate(Duel duel)
        {
            return duel.IsDebugUsable;
        }

        public override List<IExecution> Process(Duel duel)
        {
            var executions = new List<IExecution>();

            // Only the side named by aiPlayerNo is affected; the acting playerNo plays no part
            // here.
            executions.Add(new SetAI(aiPlayerNo, aiMode));

            return executions;
        }
    }
}
