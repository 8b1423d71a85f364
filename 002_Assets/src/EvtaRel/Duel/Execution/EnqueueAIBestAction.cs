/*
 * Hands a chosen action to the AI player for playerNo. Execute looks up that AI player and queues
 * bestAction on it. Both fields are serialized with the execution.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    class EnqueueAIBestAction : ExecutionBase 
    {
        [JsonProperty]
        private readonly PlayerNo playerNo;
        [JsonProperty]
        private readonly Action.IDuelAction bestAction;

        [JsonConstructor]
        public EnqueueAIBestAction(PlayerNo playerNo, Action.IDuelAction bestAction)
        {
            this.playerNo = playerNo;
            this.bestAction = bestAction;
        }

		public override void Execute(Duel duel)
        {
			var aiPlayer = duel.GetAIPlayer(playerNo);
			aiPlayer.EnqueueAIBestAction(bestAction);
        }
    }
}
