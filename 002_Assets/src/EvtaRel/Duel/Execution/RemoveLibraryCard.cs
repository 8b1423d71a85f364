/*
 * Removes one card by id from a player's library when executed. IsShot is serialized with the
 * record, but Execute does not read it.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    /// <summary>
    /// 라이브러리(덱)에서 카드 한 장을 뺀다. IsShot 이면 연출한다.
    /// </summary>
    public class RemoveLibraryCard : ExecutionBase
    {
        [JsonProperty]
        public readonly PlayerNo PlayerNo;

        [JsonProperty]
        public readonly int CardId;

        [JsonProperty]
        public readonly bool IsShot;

        [JsonConstructor]
        public RemoveLibraryCard(PlayerNo playerNo, int cardId, bool isShot)
        {
            this.PlayerNo = playerNo;
            this.CardId = cardId;
            this.IsShot = isShot;
        }

        public override void Execute(Duel duel)
        {
            duel.GetPlayer(PlayerNo).GetLibrary().RemoveCard(CardId);
        }
    }
}
