/*
 * Challenge_FinishDuel call messages: Arg reports the challenge type, a PVPResult and a
 * DuelFinishRecord for a finished duel, and Ret returns userPatch with no null check.
 */
using EvtaRel;
using DrasaBex;
using System.Collections.Generic;

namespace ClientMV.Protocol
{
    public class Challenge_FinishDuel
    {
        public class Arg : IJsonMessage
        {
            public ChallengeType challengeType;
            public PVPResult result;
            public DuelFinishRecord finishRecord;
            public Arg(ChallengeType challengeType, PVPResult result, DuelFinishRecord finishRecord)
            {
                this.challengeType = challengeType;
                this.result = result;
                this.finishRecord = finishRecord;
                // Only challengeType and finishRecord are asserted, and result is stored with no
                // check.
                Assert.IsNotNull(challengeType, "must not be null: challengeType ChallengeType");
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
