/*
 * Debug action that finds every card in the player's library whose Name equals cardName and emits
 * one DrawCard execution carrying their ids.
 */
using System.Collections.Generic;
using System.Linq;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Action
{
    public class DrawCardScript : DuelActionBase
    {
        [JsonProperty] private readonly string cardName;

        public DrawCardScript(PlayerNo playerNo, string cardName) : base(playerNo)
        {
            this.cardName = cardName;
        }

        public override bool Validate(Duel duel)
        {
            return duel.IsDebugUsable;
        }

        public override List<IExecution> Process(Duel duel)
        {
            var ret = new List<IExecution>();

            var player = duel.GetPlayer(playerNo);
            var cardList = player.GetLibrary().GetCardList();
            // All matches are kept, so two copies give two ids. No match gives an empty list, but
            // the DrawCard execution is still added.
            var cardIDs = cardList.Where(cardDesc => cardDesc.Name == cardName).Select(cardDesc => cardDesc.CardId).ToList();
            // The third argument is the whole library size, for example 30 for a 30-card library,
            // whatever the match count.
            ret.Add(new EvtaRel.Duel.Execution.DrawCard(this.playerNo, cardIDs, cardList.Count));

            return ret;
        }
    }
}
