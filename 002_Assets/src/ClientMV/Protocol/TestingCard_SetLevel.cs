/*
 * Declares the TestingCard_SetLevel pair: Arg names one card and an int level, and Ret returns a
 * non-null DocumentPatch.
 */
using EvtaRel;
using DrasaBex;

namespace ClientMV.Protocol
{
    public class TestingCard_SetLevel
    {
        public class Arg : IJsonMessage
        {
            public CardName cardName;
            public int level;
            /// <summary>
            /// level is stored as given with no bound. Only cardName is tested, and only for null.
            /// </summary>
            public Arg(CardName cardName, int level)
            {
                this.cardName = cardName;
                this.level = level;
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
