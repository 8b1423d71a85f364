/*
 * Elimination_Finish call messages: Arg reports a PVPResult and a DuelFinishRecord, and Ret
 * returns userPatch without a null check.
 */
using EvtaRel;
using DrasaBex;
using System.Collections.Generic;

namespace ClientMV.Protocol
{
    public class Elimination_Finish
    {
        public class Arg : IJsonMessage
        {
            public PVPResult result;
            public DuelFinishRecord finishRecord;
            public Arg(PVPResult result, DuelFinishRecord finishRecord)
            {
                this.result = result;
                this.finishRecord = finishRecord;
                // Only finishRecord is asserted, and result is stored with no check.
                Assert.IsNotNull(finishRecord, "must not be null: finishRecord DuelFinishRecord");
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
