/*
 * An execution that only carries a player, a list of key strings and a count that defaults to 1.
 * It overrides nothing, so executing it runs whatever ExecutionBase provides.
 */
using EvtaRel.Duel.Score;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace EvtaRel.Duel.Execution
{
    class ActionRecord : ExecutionBase
    {
        [JsonProperty]
        public readonly PlayerNo PlayerNo;
        [JsonProperty]
        public readonly List<string> Key;
        [JsonProperty]
        public readonly int Value;

        [JsonConstructor]
        public ActionRecord(PlayerNo playerNo, List<string> key, int value = 1)
        {
            this.PlayerNo = playerNo;
            this.Key = key;
            this.Value = value;
        }
    }
}
