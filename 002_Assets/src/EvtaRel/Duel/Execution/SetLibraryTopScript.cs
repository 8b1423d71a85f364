/*
 * Forces the named cards onto the top of a player's library, in the order the list gives them.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace EvtaRel.Duel.Execution
{
    class SetLibraryTopScript : ExecutionBase
    {
        [JsonProperty]
        public readonly PlayerNo PlayerNo;

        [JsonProperty]
        readonly private List<string> cardNames;

        [JsonConstructor]
        public SetLibraryTopScript(PlayerNo playerNo, List<string> cardNames)
        {
            PlayerNo = playerNo;
            this.cardNames = cardNames;
        }

        public override void Execute(Duel duel)
        {
            // 덱 상단을 강제 조정하는 거니까... 마지막꺼부터 제거해서 맨위에 박자
            Player player = duel.GetPlayer(PlayerNo);
            Library library = player.GetLibrary();
            // Inserting each name at index 0 from last to first leaves the first name on top. For
            // [A, B], B goes to 0, then A goes to 0, giving A then B.
            for (int index = cardNames.Count - 1; index >= 0; index--)
            {
                string cardName = cardNames[index];
                CardDesc card = library.FindCardByName(cardName);
                // Names not found in the library are skipped without error.
                if (card != null)
                {
                    library.RemoveCard(card.CardId);
                    library.Insert(0, card);
                }
            }
        }
    }
}
