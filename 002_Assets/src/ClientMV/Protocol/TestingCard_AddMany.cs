/*
 * Declares the TestingCard_AddMany pair: Arg carries a list of CardName values with one int count,
 * and Ret returns a non-null DocumentPatch.
 */
using EvtaRel;
using DrasaBex;
using System.Collections.Generic;

namespace ClientMV.Protocol
{
    public class TestingCard_AddMany
    {
        public class Arg : IJsonMessage
        {
            public List<CardName> cardNames;
            public int count;
            /// <summary>
            /// A single count goes with the whole list. Only the list is null-checked, and neither
            /// an empty list nor a zero or negative count is rejected.
            /// </summary>
            public Arg(List<CardName> cardNames, int count)
            {
                this.cardNames = cardNames;
                this.count = count;
                Assert.IsNotNull(cardNames, "must not be null: cardNames List<CardName>");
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
