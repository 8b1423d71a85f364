/*
 * Keeps used card ids in a CardContainer; Clone builds a new zone on the given deck and tokens and
 * appends this zone's ids in order.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace EvtaRel.Duel
{
    public class UsedZone : CardContainer
    {
        public UsedZone(Deck deck, List<CardDesc> tokenCardList)
            : base(deck, tokenCardList)
        {
        }

        public void RemoveAt(int index)
        {
            CardIdList.RemoveAt(index);
        }

        public UsedZone Clone(Deck deck, List<CardDesc> tokenCardList)
        {
            var ret = new UsedZone(deck, tokenCardList);
            ret.CardIdList.AddRange(CardIdList);
            return ret;
        }
    }
}
