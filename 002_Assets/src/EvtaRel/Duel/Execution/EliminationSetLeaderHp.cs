/*
 * Sets an elimination player's leader HP to the sum of their battlefield characters' HP.
 */
using System.Linq;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    /// <summary>
    /// 섬멸전: 리더 HP 는 그 플레이어가 조종하는 캐릭터들의 HP 합이다.
    /// </summary>
    public class EliminationSetLeaderHp : ExecutionBase
    {
        [JsonProperty]
        public readonly PlayerNo PlayerNo;

        [JsonConstructor]
        public EliminationSetLeaderHp(PlayerNo playerNo)
        {
            PlayerNo = playerNo;
        }

        public override void Execute(Duel duel)
        {
            // Negative HP counts as 0. For example, characters at 5, -3 and 7 give a leader HP of
            // 12; with no characters the sum is 0.
            var hp = duel.Battlefield.GetCharacterSlots(PlayerNo).Sum(slot => System.Math.Max(0, slot.GetCharacter().GetHp()));
            duel.GetPlayer(PlayerNo).SetHp(hp);
        }
    }
}
