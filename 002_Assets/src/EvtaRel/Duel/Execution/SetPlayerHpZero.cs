/*
 * Execution that sets the stored player's HP to 0 through Player.SetHp, changing no other state
 * here.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    internal class SetPlayerHpZero : ExecutionBase
    {
        [JsonProperty]
        private readonly PlayerNo playerNo;

        [JsonConstructor]
        public SetPlayerHpZero(PlayerNo playerNo)
        {
            this.playerNo = playerNo;
        }

        public override void Execute(Duel duel)
        {
            var player = duel.GetPlayer(this.playerNo);
            player.SetHp(0);
        }
    } // class
} // namespace EvtaRel.Duel.Execution
