/*
 * Holds only a player number for a leader hit, as serialized data.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    class PlayLeaderHitScript : ExecutionBase
    {
        [JsonProperty]
        public readonly PlayerNo PlayerNo;

        public PlayLeaderHitScript(PlayerNo playerNo)
        {
            PlayerNo = playerNo;
        }
    }
}
