/*
 * Debug action for the pre-duel stage. It resolves card names to ids in the player's library and
 * emits one ForceAddCardToHandScript execution with those ids.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Action
{
    public class ForceAddCardToHandBeforeStartDuelScript : DuelActionBase
    {

        [JsonProperty] private readonly List<string> cardNameList;

        public ForceAddCardToHandBeforeStartDuelScript(PlayerNo playerNo, List<string> cardNameList) : base(playerNo)
        {
            this.cardNameList = cardNameList;
        }

        public override bool Validate(Duel duel)
        {
            return duel.IsDebugUsable;
        }

        public override List<IExecution> Process(Duel duel)
        {
            var ret = new List<IExecution>();

            var player = duel.GetPlayer(playerNo);
            var library = player.GetLibrary();
            var cardIds = new List<int>();
            foreach (var cardName in cardNameList)
            {
                // Searches the library by name. A name with no match is dropped silently, so the
                // id list may be shorter than cardNameList, or empty.
                var cardDesc = library.FindCardByName(cardName);
                if (cardDesc != null)
                {
                    cardIds.Add(cardDesc.CardId);
                }
            }

            // Emitted even when no id was found.
            ret.Add(new ForceAddCardToHandScript(playerNo, cardIds));

            return ret;
        }
    }
}
