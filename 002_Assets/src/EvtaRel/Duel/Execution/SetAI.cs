/*
 * Switches the AI behaviour mode of one player: Execute gets that player's AI object from the duel
 * and overwrites its AIMode with the serialized value.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    internal class SetAI : ExecutionBase
    {
        [JsonProperty]
        private readonly PlayerNo aiPlayerNo;
        [JsonProperty]
        private readonly EvtaRel.Duel.AI.AIMode aiMode;

        /// <summary>
        /// Json.NET matches these constructor parameter names to the JSON property names, which is
        /// how the private readonly fields are restored.
        /// </summary>
        [JsonConstructor]
        public SetAI(PlayerNo aiPlayerNo, EvtaRel.Duel.AI.AIMode aiMode)
        {
            this.aiPlayerNo = aiPlayerNo;
            this.aiMode = aiMode;
        }

        public override void Execute(Duel duel)
        {
            var aiPlayer = duel.GetAIPlayer(this.aiPlayerNo);
            aiPlayer.AIMode = aiMode;
        }
    }
}
