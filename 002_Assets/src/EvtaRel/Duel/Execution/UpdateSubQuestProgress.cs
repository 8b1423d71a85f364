/*
 * Carries objective texts and two parallel flag arrays, and copies the clear flags onto the duel's
 * sub quest.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    class UpdateSubQuestProgress : ExecutionBase
    {
        [JsonProperty]
        public readonly string[] Objectives;
        [JsonProperty]
        public readonly bool[] IsClearMsg;
        [JsonProperty]
        public readonly bool[] IsClear;

        [JsonConstructor]
        public UpdateSubQuestProgress(string[] objectives, bool[] isClearMsg, bool[] isClear)
        {
            Objectives = objectives;
            IsClearMsg = isClearMsg;
            IsClear = isClear;
        }

        /// <summary>
        /// Assigns the IsClear array itself to IsCleared, so the sub quest and this execution share
        /// one array. The duel must already have a sub quest.
        /// </summary>
        public override void Execute(Duel duel)
        {
            duel.SubQuest.IsCleared = IsClear;
        }
    }
}
