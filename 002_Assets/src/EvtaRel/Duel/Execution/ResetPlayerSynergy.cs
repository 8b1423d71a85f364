/*
 * Resets one player's synergies when executed, by looking the player up in the duel and calling
 * ResetSynergys.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    public class ResetPlayerSynergy : ExecutionBase
    {
        /// <summary>
        /// The field is private but marked JsonProperty, so the player number is still serialized.
        /// </summary>
        [JsonProperty]
        readonly private PlayerNo PlayerNo;

        [JsonConstructor]
        public ResetPlayerSynergy(PlayerNo playerNo)
        {
            PlayerNo = playerNo;
        }

        public override void Execute(Duel duel)
        {
            Player player = duel.GetPlayer(PlayerNo);
            player.ResetSynergys();
        }
    }
}
