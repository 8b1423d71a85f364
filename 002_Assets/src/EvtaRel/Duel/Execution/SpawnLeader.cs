/*
 * Holds only the player number whose leader is to be spawned, as serialized data.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    public class SpawnLeader : ExecutionBase
    {
        [JsonProperty]
        public readonly PlayerNo playerNo;

        [JsonConstructor]
        public SpawnLeader(PlayerNo playerNo_)
        {
            playerNo = playerNo_;
        }
    }
}
