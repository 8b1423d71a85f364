/*
 * Debug execution that pairs a duel action with a Base64 string of duel data. Execute is empty, so
 * the object only carries these two values.
 */
using EvtaRel.Duel.Action;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    internal class DebugInfoExecution : ExecutionBase
    {
        [JsonProperty]
        public readonly IDuelAction Action;

        [JsonProperty]
        public readonly string Base64DuelString;

        [JsonConstructor]
        public DebugInfoExecution(string base64DuelString, IDuelAction action)
        {
            Base64DuelString = base64DuelString;
            this.Action = action;
        }

        public override void Execute(Duel duel)
        {
        }
    } // class
} // namespace
