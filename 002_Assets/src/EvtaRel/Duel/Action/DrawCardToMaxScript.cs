/*
 * Debug action that builds an ordered list of card ids to draw. The named cards found in the
 * player's deck come first. Ids from the library are then added until the list reaches the hand's
 * MaxHandAfterDraw. It emits one DrawCard execution with that list and a count derived from the
 * library size.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Action
{
    public class DrawCardToMaxScript : DuelActionBase
    {

        [JsonProperty] private readonly List<string> drawCardNames;


        public DrawCardToMaxScript(PlayerNo playerNo, List<string> drawCardNames_) : base(playerNo)
        {
            this.drawCardNames = drawCardNames_;
        }

        public override bool Validate(Duel duel)
        {
            return duel.IsDebugUsable;
        }

        public override List<IExecution> Process(Duel duel)
        {
            var ret = new List<IExecution>();

            var player = duel.GetPlayer(playerNo);
            var hand = player.GetHand();
            var drawCardIds = new List<int>();
            var library = player.GetLibrary();
            var deck = player.GetDeck();
            foreach (var cardName in this.drawCardNames)
            {
                // Names are looked up in the deck, not the library, and a name that is not found
                // adds nothing.
                var cardDesc = deck.FindCard(cardName);
                if (cardDesc != null)
                {
                    drawCardIds.Add(cardDesc.CardId);
                }
            }
            
            // 指定カードの枚数がドロー上限を越えているかもしれない
            var greatestCount = hand.MaxHandAfterDraw;
            {
                foreach (var cardId in library.CardIdList)
                {
                    // Stops at the cap, so if the named cards already reach it, no library id is
                    // added; the named ids themselves are never trimmed.
                    if (drawCardIds.Count >= greatestCount) break;
                    // Skips ids already chosen by name so the same card is not listed twice.
                    if (!drawCardIds.Contains(cardId)) drawCardIds.Add(cardId);
                }
            }

            // Example: a library of 20 and MaxHandAfterDraw of 5 give remains 15, and both Min
            // calls then yield 5.
            var remains = library.Count - greatestCount;
            var validDrawCount1 = System.Math.Min(remains, player.GetHand().MaxHandAfterDraw);
            var validDrawCount = System.Math.Min(remains, validDrawCount1);
            ret.Add(new EvtaRel.Duel.Execution.DrawCard(this.playerNo, drawCardIds, validDrawCount));
            return ret;
        }
    }
}
