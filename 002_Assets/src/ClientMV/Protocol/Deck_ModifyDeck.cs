/*
 * Declares the Deck_ModifyDeck pair: Arg picks a deck by int index and gives its new LeaderName
 * and card list, and Ret returns a DocumentPatch.
 */
using EvtaRel;
using DrasaBex;
using System.Collections.Generic;

namespace ClientMV.Protocol
{
    public class Deck_ModifyDeck
    {
        public class Arg : IJsonMessage
        {
            public int deckIndex;
            public LeaderName leaderCard;
            public List<CardName> cards;
            /// <summary>
            /// Unlike Deck_AddDeck's Arg, this one takes an index instead of a name. Only
            /// leaderCard and cards are null-checked, and deckIndex gets no range check.
            /// </summary>
            public Arg(int deckIndex, LeaderName leaderCard, List<CardName> cards)
            {
                this.deckIndex = deckIndex;
                this.leaderCard = leaderCard;
                this.cards = cards;
                Assert.IsNotNull(leaderCard, "must not be null: leaderCard LeaderName");
                Assert.IsNotNull(cards, "must not be null: cards List<CardName>");
            }
        }

        public class Ret : IJsonMessage
        {
            public DocumentPatch userPatch;
            public Ret(DocumentPatch userPatch)
            {
                this.userPatch = userPatch;
                Assert.IsNotNull(userPatch, "must not be null: userPatch DocumentPatch");
            }
        }
    }
}
