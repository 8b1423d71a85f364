/*
 * EventStage_Cancel call messages: Arg carries only a DuelFinishRecord, and Ret returns userPatch
 * without a null check.
 */
using EvtaRel;
using DrasaBex;
using System.Collections.Generic;

namespace ClientMV.Protocol
{
    public class EventStage_Cancel
    {
        public class Arg : IJsonMessage
        {
            public DuelFinishRecord finishRecord;
            public Arg(DuelFinishRecord finishRecord)
            {
                this.finishRecord = finishRecord;
                // Unlike EventStage_Finish, no stage ID or stars are sent, only the record.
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
