/*
 * Adjusts a player's count for a named synergy by passing the stored value to AddSynergyCount.
 * When the constructor's value is omitted, -1 is passed. JSON.NET matches the single public
 * constructor's parameters by name.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    class AddPlayerSynergy : ExecutionBase
    {
        [JsonProperty]
        private readonly PlayerNo PlayerNo;
        [JsonProperty]
        private readonly string Synergy;
        [JsonProperty]
        private readonly int Value;

        public AddPlayerSynergy(PlayerNo playerNo, string synergy, int value = -1)
        {
            this.PlayerNo = playerNo;
            this.Synergy = synergy;
            this.Value = value;
        }

        public override void Execute(Duel duel)
        {
            var player = duel.GetPlayer(this.PlayerNo);
            player.AddSynergyCount(Synergy, Value);
        }
    }
}
