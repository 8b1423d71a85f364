/*
 * AIDuel_Start call messages: Arg sends a deck index together with the opponent's leader and deck,
 * and Ret returns a DocumentPatch in userPatch, stored without a null check.
 */
using EvtaRel;
using DrasaBex;
using System.Collections.Generic;

namespace ClientMV.Protocol
{
    public class AIDuel_Start
    {
        public class Arg : IJsonMessage
        {
            public int deckIndex;
            public LeaderName opponentLeader;
            public string opponentDeck;
            public Arg(int deckIndex, LeaderName opponentLeader, string opponentDeck)
            {
                this.deckIndex = deckIndex;
                this.opponentLeader = opponentLeader;
                this.opponentDeck = opponentDeck;
                // The asserts run after assignment, and deckIndex is an int with no check here, so
                // negative values pass.
                Assert.IsNotNull(opponentLeader, "must not be null: opponentLeader LeaderName");
                Assert.IsNotNull(opponentDeck, "must not be null: opponentDeck string");
            }
        }

        public class Ret : IJsonMessage
        {
            public DocumentPatch userPatch;
            public Ret(DocumentPatch userPatch)
            {
                this.userPatch = userPatch;
            }
        }
    }
}
