/*
 * Declares the Stage_ResetInfinity pair: Arg carries one bool, useTicket, and Ret returns a
 * DocumentPatch that its constructor asserts is not null.
 */
using EvtaRel;
using DrasaBex;

namespace ClientMV.Protocol
{
    public class Stage_ResetInfinity
    {
        public class Arg : IJsonMessage
        {
            public bool useTicket;
            /// <summary>
            /// A bool needs no check; both values are accepted.
            /// </summary>
            public Arg(bool useTicket)
            {
                this.useTicket = useTicket;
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
