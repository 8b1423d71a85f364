/*
 * Declares the Card_AddSeen pair: Arg carries a list of CardName values, and Ret carries a
 * DocumentPatch.
 */
using EvtaRel;
using DrasaBex;
using System.Collections.Generic;

namespace ClientMV.Protocol
{
    public class Card_AddSeen
    {
        public class Arg : IJsonMessage
        {
            public List<CardName> cardNames;
            public Arg(List<CardName> cardNames)
            {
                this.cardNames = cardNames;
                // The check runs after assignment, so the field is already set when it runs. An
                // empty list passes, since only null is tested.
                Assert.IsNotNull(cardNames, "must not be null: cardNames List<CardName>");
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
