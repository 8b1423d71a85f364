/*
 * Request and reply payloads for reading the season record. The empty request is answered with a
 * user document patch and the season record row, both assigned in the reply's constructor.
 */
using EvtaRel;
using DrasaBex;
using System.Collections.Generic;

namespace ClientMV.Protocol
{
    public class Elimination_ReadSeasonRecord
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
            public EliminationSeasonRecordRow record;
            public Ret(DocumentPatch userPatch, EliminationSeasonRecordRow record)
            {
                this.userPatch = userPatch;
                this.record = record;
            }
        }
    }
}
