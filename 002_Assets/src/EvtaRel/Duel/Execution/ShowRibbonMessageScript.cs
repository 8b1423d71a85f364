/*
 * Carries one ribbon message text as serialized data, set once in the JSON constructor.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    public class ShowRibbonMessageScript : ExecutionBase
    {
        [JsonProperty]
        public readonly string Text;

        [JsonConstructor]
        public ShowRibbonMessageScript(string text)
        {
            Text = text;
        }
    }
}
