/*
 * Declares the Deck_AddDeck pair: Arg carries a deck name, a LeaderName and a list of CardName
 * values, and Ret returns a DocumentPatch. Every reference field in both constructors is
 * null-checked.
 */
using EvtaRel;
using DrasaBex;
using System.Collections.Generic;

namespace ClientMV.Protocol
{
    public class Deck_AddDeck
    {
        public class Arg : IJsonMessage
        {
            public string deckName;
            public LeaderName leaderCard;
            public List<CardName> cards;
            public Arg(string deckName, LeaderName leaderCard, List<CardName> cards)
            {
                this.deckName = deckName;
                this.leaderCard = leaderCard;
                this.cards = cards;
                // The three checks follow all the assignments. Only null is tested, so an empty
                // deckName or an empty cards list passes.
                Assert.IsNotNull(deckName, "must not be null: deckName string");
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
