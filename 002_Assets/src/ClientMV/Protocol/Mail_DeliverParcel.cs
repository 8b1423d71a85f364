/*
 * Payloads for delivering a mail parcel. The request identifies the mail row by its long rowId,
 * and the reply carries a user document patch.
 */
using EvtaRel;
using DrasaBex;
using System.Collections.Generic;

namespace ClientMV.Protocol
{
    public class Mail_DeliverParcel
    {
        public class Arg : IJsonMessage
        {
            public long rowId;
            public Arg(long rowId)
            {
                this.rowId = rowId;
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
