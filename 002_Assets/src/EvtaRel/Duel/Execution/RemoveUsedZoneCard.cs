/*
 * Takes one card by id out of a player's used-card zone when executed. It only removes the card
 * and places it nowhere else, so moving it takes a separate record.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    /// <summary>
    /// 사용한 카드 더미(UsedZone)에서 카드 한 장을 뺀다.
    /// </summary>
    public class RemoveUsedZoneCard : ExecutionBase
    {
        [JsonProperty]
        public readonly PlayerNo PlayerNo;

        [JsonProperty]
        public readonly int CardId;

        [JsonConstructor]
        public RemoveUsedZoneCard(PlayerNo playerNo, int cardId)
        {
            this.PlayerNo = playerNo;
            this.CardId = cardId;
        }

        public override void Execute(Duel duel)
        {
            duel.GetPlayer(PlayerNo).GetUsedZone().RemoveCard(CardId);
        }
    }
}
