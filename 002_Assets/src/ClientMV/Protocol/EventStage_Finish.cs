/*
 * EventStage_Finish call messages: Arg reports the stageId, a DuelFinishRecord and a list of star
 * flags, and Ret returns userPatch with no null check.
 */
using EvtaRel;
using DrasaBex;
using System.Collections.Generic;

namespace ClientMV.Protocol
{
    public class EventStage_Finish
    {
        public class Arg : IJsonMessage
        {
            public string stageId;
            public DuelFinishRecord finishRecord;
            /// <summary>
            /// The stars list's length and values are not checked here.
            /// </summary>
            public List<bool> stars;
            public Arg(string stageId, DuelFinishRecord finishRecord, List<bool> stars)
            {
                this.stageId = stageId;
                this.finishRecord = finishRecord;
                this.stars = stars;
                Assert.IsNotNull(stageId, "must not be null: stageId string");
                Assert.IsNotNull(finishRecord, "must not be null: finishRecord DuelFinishRecord");
                // All three reference fields are asserted after assignment.
                Assert.IsNotNull(stars, "must not be null: stars List<bool>");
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
