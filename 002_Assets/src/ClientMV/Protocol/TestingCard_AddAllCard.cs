/*
 * Declares the TestingCard_AddAllCard pair: an empty Arg that names no cards, and a Ret whose
 * constructor stores a DocumentPatch and asserts it is not null.
 */
using EvtaRel;
using DrasaBex;

namespace ClientMV.Protocol
{
    public class TestingCard_AddAllCard
    {
        public class Arg : IJsonMessage
        {
            public Arg()
            {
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
