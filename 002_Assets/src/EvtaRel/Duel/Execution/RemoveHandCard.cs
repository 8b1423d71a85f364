using System.Collections.Generic;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    /// <summary>
    /// 플레이어(PlayerNo)의 손패에서 카드들(CardIdList)을 뺀다.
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
            this.CardIdList = new List<int>(cardIdList);
        }

        public override void Execute(Duel duel)
        {
            var hand = duel.GetPlayer(PlayerNo).GetHand();
            foreach (var cardId in CardIdList)
            {
                hand.RemoveCard(cardId);
            }
        }
    }
}
