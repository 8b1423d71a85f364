/*
 * Holds one debug text string as serialized data, set once through the constructor.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    internal class DebugOutScript : ExecutionBase
    {
        [JsonProperty]
        public readonly string DebugString;

        public DebugOutScript(string debugString)
        {
            DebugString = debugString;
        }
    }
}
