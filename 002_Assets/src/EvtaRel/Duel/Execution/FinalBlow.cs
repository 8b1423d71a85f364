/*
 * Data-only execution that names the player of a final blow. It has only a plain constructor and
 * does not override Execute.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    public class FinalBlow : ExecutionBase   
    {
        [JsonProperty]
        public readonly PlayerNo PlayerNo;
        
        public FinalBlow(PlayerNo playerNo_)
        {
            this.PlayerNo = playerNo_;
        }
    }
} // namespace
