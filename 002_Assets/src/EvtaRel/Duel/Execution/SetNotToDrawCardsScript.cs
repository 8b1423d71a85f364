/*
 * On execution, replaces the duel's NotToDrawCardsList with the stored list of card names.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace EvtaRel.Duel.Execution
{

    class SetNotToDrawCardsScript : ExecutionBase
    {
        [JsonProperty]
        readonly private List<string> cardList;

        [JsonConstructor]
        public SetNotToDrawCardsScript(List<string> cardList)
        {
            this.cardList = cardList;
        }

        public override void Execute(Duel duel)
        {
            // The same list instance is assigned, so the duel and this script share it.
            duel.NotToDrawCardsList = cardList;
        }
    }
}
