/*
 * Payloads for cancelling a guild join request. The request is empty, and the reply carries only a
 * patch for the user's document.
 */
using EvtaRel;
using DrasaBex;
using System.Collections.Generic;

namespace ClientMV.Protocol
{
    public class Guild_CancelRequestJoin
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
            }
        }
    }
}
