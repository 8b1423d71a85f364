/*
 * Debug action that rebuilds the acting player's hand. It discards the current hand, returns
 * used-zone cards to the library, then draws a chosen set of cards. Requested card names are drawn
 * first, and the rest of the draw is filled from the library in its current order, up to the
 * hand's MaxHandAfterDraw. Every lookup uses the zones as they stand when Process runs.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;
using System.Linq;
using System;

namespace EvtaRel.Duel.Action
{
    public class ResetHandAndLibraryScript : DuelActionBase
    {
        [JsonProperty] private readonly List<string> drawCardNames;

        public ResetHandAndLibraryScript(PlayerNo playerNo, List<string> drawCardNames) : base(playerNo)
        {
            // A null name list becomes empty, so Process iterates without a null check and draws
            // by library order only.
            if(drawCardNames != null)
            {
                this.drawCardNames = drawCardNames;
            }
            else
            {
                this.drawCardNames = new List<string>();
            }
        }

        public override bool Validate(Duel duel)
        {
            if (!duel.IsDebugUsable)
            {
                return false;
            }

            return true;
        }

        public override List<IExecution> Process(Duel duel)
        {
            var executions = new List<IExecution>();

            var player = duel.GetPlayer(playerNo);

            var hand = player.GetHand();
            var cardList = new List<int>();
            // The hand's ids are copied into a fresh list that is handed to DiscardCard.
            foreach (var cardDesc in hand.CardIdList)
            {
                cardList.Add(cardDesc);
            }
            executions.Add(new DiscardCard(playerNo, cardList, false));

            var usedZone = player.GetUsedZone();
            var usedCardList = usedZone.CardIdList.ToList();
            executions.Add(new AddCardToLibraryFromUsedZone(playerNo, usedCardList, false));

            var drawCardList = new List<int>();
            var lib = player.GetLibrary();
            // Each name is looked up in the library first, then in the hand being discarded; a
            // name found in neither adds nothing.
            foreach (var cardName in drawCardNames)
            {
                var drawCardDesc = lib.FindCardByName(cardName);
                if (drawCardDesc != null)
                {
                    drawCardList.Add(drawCardDesc.CardId);
                    continue;
                }

                drawCardDesc = hand.FindCardByName(cardName);
                if (drawCardDesc != null)
                {
                    drawCardList.Add(drawCardDesc.CardId);
                }
            }

            // Tops the list up from library order, skipping ids already chosen. With
            // MaxHandAfterDraw 5 and two named cards found, three more ids are taken.
            int drawCount = hand.MaxHandAfterDraw;
            foreach(var id in lib.CardIdList)
            {
                if(drawCardList.Count >= drawCount)
                {
                    break;
                }

                if (drawCardList.Contains(id))
                {
                    continue;
                }

                drawCardList.Add(id);
            }

            // With 20 library cards and MaxHandAfterDraw 5, maxDrawable is 15 and both minimums
            // give 5; with 7 library cards they give 2.
            int maxDrawable = lib.Count - drawCount;
            int tempMax = Math.Min(maxDrawable, player.GetHand().MaxHandAfterDraw);
            int tempMaxDrawable = Math.Min(maxDrawable, tempMax);
            executions.Add(new DrawCard(playerNo, drawCardList, tempMaxDrawable));

            return executions;
        }
    }
}
