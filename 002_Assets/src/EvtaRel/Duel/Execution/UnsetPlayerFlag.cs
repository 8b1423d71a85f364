/*
 * Clears a flag on one player: Execute fetches the player by number and calls UnsetFlag with the
 * flag and value.
 */
using Newtonsoft.Json;
namespace EvtaRel.Duel.Execution
{
    public class UnsetPlayerFlag : ExecutionBase
    {
        [JsonProperty]
        public readonly PlayerNo PlayerNo;

        [JsonProperty]
        public readonly PlayerFlag Flag;

        [JsonProperty]
        public readonly int Value;

        [JsonConstructor]
        public UnsetPlayerFlag(PlayerNo playerNo, PlayerFlag flag, int value = -1)
        {
            PlayerNo = playerNo;
            Flag = flag;
            Value = value;
        }

        public override void Execute(Duel duel)
        {
            Player player = duel.GetPlayer(PlayerNo);
            player.UnsetFlag(Flag, Value);
        }
    }
}
