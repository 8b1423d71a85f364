/*
 * Payloads for an elimination start call. The request has no fields, and the reply holds a patch
 * for the user's document and the opponent's user info.
 */
using EvtaRel;
using DrasaBex;
using System.Collections.Generic;

namespace ClientMV.Protocol
{
    public class Elimination_Start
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
            public EliminationUserInfo opponent;
            public Ret(DocumentPatch userPatch, EliminationUserInfo opponent)
            {
                this.userPatch = userPatch;
                this.opponent = opponent;
            }
        }
    }
}
