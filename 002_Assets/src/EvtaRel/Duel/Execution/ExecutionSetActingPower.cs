/*
 * Execution that sets one player's acting power to an absolute Count.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace EvtaRel.Duel.Execution
{
    public class SetActingPower : ExecutionBase
    {
        [JsonProperty] public readonly PlayerNo PlayerNo;
        [JsonProperty] public readonly int Count;
        [JsonProperty] public readonly bool EnableButton;

        [JsonConstructor]
        public SetActingPower(PlayerNo playerNo, int count, bool enableButton)
        {
            PlayerNo = playerNo;
            Count = count;
            EnableButton = enableButton;
        }

        public override void Execute(Duel duel)
        {
            // Acting power is valid only when the battle config enables it; otherwise executing
            // throws ArgumentException and no value is written.
            if (!duel.BattleConfig.UseActingPower)
                throw new ArgumentException();

            var player = duel.GetPlayer(PlayerNo);

            // Assigns rather than adds, so a Count of 0 sets the player's acting power to 0.
            player.ActingPower = Count;
        }
    }
}
