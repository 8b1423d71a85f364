/*
 * An execution that carries a player number. Its Execute leaves the duel unchanged.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    public class DisableReplaceCard : ExecutionBase
    {
        [JsonProperty]
        public readonly PlayerNo PlayerNo;

        public DisableReplaceCard(PlayerNo playerNo)
        {
            this.PlayerNo = playerNo;
        }

        public override void Execute(Duel duel)
        {
        }
    }
}
