/*
 * Draws a fixed list of card ids from a player's library into hand, in list order. Ids not found
 * in the library are skipped. LibraryCount is only recorded and Execute never reads it.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    /// <summary>
    /// 스크립트가 정한 카드들(CardIdList)을 플레이어(PlayerNo)의 덱에서 손패로 뽑는다. LibraryCount: 연출에 보여줄 덱 장수.
    /// </summary>
    public class DrawCardScript : ExecutionBase
    {
        [JsonProperty]
        public readonly PlayerNo PlayerNo;

        [JsonProperty]
        public readonly List<int> CardIdList;

        [JsonProperty]
        public readonly int LibraryCount;

        [JsonConstructor]
        public DrawCardScript(PlayerNo playerNo, List<int> cardIdList, int libraryCount)
        {
            this.PlayerNo = playerNo;
            this.CardIdList = cardIdList;
            this.LibraryCount = libraryCount;
        }

        public override void Execute(Duel duel)
        {
            var player = duel.GetPlayer(PlayerNo);
            var library = player.GetLibrary();
            foreach (var cardId in CardIdList)
            {
                var card = library.FindCardById(cardId);
                // A missing id is skipped. A duplicate, for example [9, 9], draws card 9 once,
                // because the second lookup finds nothing.
                if (card == null)
                {
                    continue;
                }
                // The CardDesc is fetched before RemoveCard, so that same object can be handed to
                // AddHandCard.
                library.RemoveCard(cardId);
                player.AddHandCard(card);
            }
        }
    }
}
