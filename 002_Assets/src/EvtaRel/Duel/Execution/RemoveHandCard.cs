/*
 * Removes the listed cards from a player's hand with one RemoveCard call per id, in list order.
 * Nothing is added to the used zone or the library.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    /// <summary>
    /// 손패에서 카드들을 없앤다 (사용한 카드 더미로 가지 않는다).
    /// </summary>
    public class RemoveHandCard : ExecutionBase
    {
        [JsonProperty]
        public readonly PlayerNo PlayerNo;

        [JsonProperty]
        public readonly List<int> CardIdList;

        [JsonConstructor]
        public RemoveHandCard(PlayerNo playerNo, List<int> cardIdList)
        {
            this.PlayerNo = playerNo;
            // ToList copies the list, so later changes to the caller's list do not change this
            // record.
            this.CardIdList = cardIdList.ToList();
        }

        public override void Execute(Duel duel)
        {
            Hand hand = duel.GetPlayer(PlayerNo).GetHand();
            foreach (int cardId in CardIdList)
            {
                hand.RemoveCard(cardId);
            }
        }
    }
}
