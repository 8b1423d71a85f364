/*
 * Debug action that sets a duel flag through one SetDuelFlag execution, unlike the queued variant,
 * which emits SetDuelFlagQueue.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvtaRel.Duel.Action
{
    public class SetDuelFlagScript : DuelActionBase
    {
        /// <summary>
        /// The flag is serialized by enum name through StringEnumConverter.
        /// </summary>
        [JsonProperty, JsonConverter(typeof(StringEnumConverter))] public readonly DuelFlag flag;
        [JsonProperty] public readonly bool value;

        public SetDuelFlagScript(PlayerNo playerNo, DuelFlag flag, bool value) : base(playerNo)
        {
            this.flag = flag;
            this.value = value;
        }

        public override bool Validate(Duel duel)
        {
            return duel.IsDebugUsable;
        }

        public override List<IExecution> Process(Duel duel)
        {
            var executions = new List<IExecution>();

            executions.Add(new SetDuelFlag(flag, value));

            return executions;
        }
    }
}
