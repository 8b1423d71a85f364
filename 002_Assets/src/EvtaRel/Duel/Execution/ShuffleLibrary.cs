/*
 * Shuffles one player's library by taking its card list, passing it to
 * DuelCalculator.ShuffleCardDesc, and storing the result back through SetLibrary.
 */
using Newtonsoft.Json;
using Melvezo;
using System.Collections.Generic;

namespace EvtaRel.Duel.Execution
{
    class ShuffleLibrary : ExecutionBase
    {
        [JsonProperty]
        readonly private PlayerNo playerNo;

        public ShuffleLibrary(PlayerNo playerNo)
        {
            this.playerNo = playerNo;
        }

        public override void Execute(Duel duel)
        {
            Library library = duel.GetPlayer(playerNo).GetLibrary();
            // A missing or empty library is left as it is. A null or empty shuffle result never
            // replaces the existing cards.
            if (library != null && library.Count > 0)
            {
                List<CardDesc> cardList = library.GetCardList();
                if (cardList != null && cardList.Count > 0)
                {
                    List<CardDesc> shuffledCards = DuelCalculator.ShuffleCardDesc(cardList);
                    if (shuffledCards != null && shuffledCards.Count > 0)
                        duel.GetPlayer(playerNo).SetLibrary(shuffledCards);
                }
            }
        }
    }
}
