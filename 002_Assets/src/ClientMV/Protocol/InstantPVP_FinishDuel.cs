/*
 * Declares the InstantPVP_FinishDuel pair: Arg carries a DuelFinishRecord, and Ret returns a
 * DocumentPatch plus an optional PVPResult.
 */
using EvtaRel;
using DrasaBex;

namespace ClientMV.Protocol
{
    public class InstantPVP_FinishDuel
    {
        public class Arg : IJsonMessage
        {
            public DuelFinishRecord finishRecord;
            /// <summary>
            /// finishRecord is not null-checked, so a null record is stored as given.
            /// </summary>
            public Arg(DuelFinishRecord finishRecord)
            {
                this.finishRecord = finishRecord;
            }
        }

        public class Ret : IJsonMessage
        {
            public DocumentPatch userPatch;
            public PVPResult? serverResult;

            public Ret(DocumentPatch userPatch, PVPResult? serverResult)
            {
                this.userPatch = userPatch;
                this.serverResult = serverResult;
                // Only userPatch is checked; serverResult may be null.
                Assert.IsNotNull(userPatch, "must not be null: userPatch DocumentPatch");
            }
        }
    }
}
