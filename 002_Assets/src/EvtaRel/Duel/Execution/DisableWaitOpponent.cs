/*
 * Execution with no fields and an empty Execute, so running it leaves the duel model unchanged.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    public class DisableWaitOpponent : ExecutionBase
    {
       [JsonConstructor]
        public DisableWaitOpponent()
        {

        }

        public override void Execute(Duel duel)
        {
        }
    }
} 
