/*
 * Declares the TestingCard_SetCount pair: Arg names one card and an int count, and Ret returns a
 * non-null DocumentPatch.
 */
using EvtaRel;
using DrasaBex;

namespace ClientMV.Protocol
{
    public class TestingCard_SetCount
    {
        public class Arg : IJsonMessage
        {
            public CardName cardName;
            public int count;
            /// <summary>
            /// count is stored with no range check; only cardName is null-checked.
            /// </summary>
            public Arg(CardName cardName, int count)
            {
                this.cardName = cardName;
                this.count = count;
                Assert.IsNotNull(cardName, "must not be null: cardName CardName");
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
