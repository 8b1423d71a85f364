/*
 * Clears the given PlayerFlag from a player when executed. StringEnumConverter serializes Flag as
 * its enum name rather than its numeric value.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvtaRel.Duel.Execution
{
    /// <summary>
    /// 플레이어 플래그를 모두 지운다.
    /// </summary>
    public class ResetPlayerFlag : ExecutionBase
    {
        [JsonProperty]
        public readonly PlayerNo PlayerNo;
        [JsonProperty, JsonConverter(typeof(StringEnumConverter))]
        public readonly PlayerFlag Flag;

        [JsonConstructor]
        public ResetPlayerFlag(PlayerNo playerNo, PlayerFlag flag)
        {
            PlayerNo = playerNo;
            Flag = flag;
        }

        public override void Execute(Duel duel)
        {
            duel.GetPlayer(PlayerNo).ResetFlag(Flag);
        }
    }
}
