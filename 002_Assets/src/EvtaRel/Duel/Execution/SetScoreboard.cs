/*
 * Holds a score key, a text key and a show flag for a scoreboard as serialized data. Execute
 * leaves the duel unchanged.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    internal class SetScoreboard : ExecutionBase
    {
        [JsonProperty]
        public readonly string scoreKey;
        [JsonProperty]
        public readonly string textKey;
        [JsonProperty]
        public readonly bool isShow;

        [JsonConstructor]
        public SetScoreboard(string scoreKey, string textKey, bool isShow)
        {
            this.scoreKey = scoreKey;
            this.textKey = textKey;
            this.isShow = isShow;
        }

        public override void Execute(Duel duel)
        {

        }
    }
}
