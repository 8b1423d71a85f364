/*
 * Moves listed cards from a player's library into hand, in list order, and marks each one hidden.
 * Ids not in the library are skipped.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    /// <summary>
    /// 듀얼 시작 전에 라이브러리의 카드들을 손패로 바로 옮긴다 (뽑기 순서와 상관없이).
    /// </summary>
    public class ForceAddCardToHandScript : ExecutionBase
    {
        [JsonProperty]
        public readonly PlayerNo PlayerNo;

        [JsonProperty]
        public readonly List<int> CardIdList;

        [JsonConstructor]
        public ForceAddCardToHandScript(PlayerNo playerNo, List<int> cardIdList)
        {
            this.PlayerNo = playerNo;
            this.CardIdList = cardIdList;
        }

        public override void Execute(Duel duel)
        {
            Player player = duel.GetPlayer(PlayerNo);
            Library library = player.GetLibrary();
            foreach (int cardId in CardIdList)
            {
                CardDesc card = library.FindCardById(cardId);
                // A missing id is skipped, and a duplicate id moves only once, because the second
                // lookup returns null.
                if (card == null)
                {
                    continue;
                }
                library.RemoveCard(cardId);
                // Visibility is cleared before the card enters the hand; DrawCardScript leaves
                // visibility as it is.
                card.IsVisible = false;
                player.AddHandCard(card);
            }
        }
    }
}
