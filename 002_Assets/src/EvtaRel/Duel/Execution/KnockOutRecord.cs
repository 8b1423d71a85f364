/*
 * Records that a player knocked out an opposing character. Execute finds the player by PlayerNo
 * and raises the KnockOut objective record keyed by the character name. Only when a rarity is
 * given does it also add the name to that player's drop-reward list.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    /// <summary>
    /// 상대 캐릭터를 쓰러뜨린 기록: KO 수(목표/결과 기록)와 드롭 보상용 희귀도별 목록.
    /// </summary>
    public class KnockOutRecord : ExecutionBase
    {
        [JsonProperty]
        public readonly PlayerNo PlayerNo;
        [JsonProperty]
        public readonly string CharacterName;
        [JsonProperty]
        public readonly CardRarity Rarity;

        [JsonConstructor]
        public KnockOutRecord(PlayerNo playerNo, string characterName, CardRarity rarity)
        {
            PlayerNo = playerNo;
            CharacterName = characterName;
            Rarity = rarity;
        }

        public override void Execute(Duel duel)
        {
            var player = duel.GetPlayer(PlayerNo);
            player.Records.Increase(ObjectiveType.KnockOut, CharacterName);
            // A null rarity still counts the knockout but adds nothing for drop rewards.
            if (Rarity != null)
            {
                player.AddKoCharacterForDropReward(Rarity, CharacterName);
            }
        }
    }
}
