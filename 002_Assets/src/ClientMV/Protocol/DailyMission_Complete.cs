/*
 * DailyMission_Complete call messages: Arg sends a list of mission names, and Ret returns
 * userPatch with no null check.
 */
using EvtaRel;
using DrasaBex;
using System.Collections.Generic;

namespace ClientMV.Protocol
{
    public class DailyMission_Complete
    {
        public class Arg : IJsonMessage
        {
            public List<string> missionNames;
            public Arg(List<string> missionNames)
            {
                this.missionNames = missionNames;
                // Only the list reference is asserted, and an empty list or null entries inside it
                // are not checked.
                Assert.IsNotNull(missionNames, "must not be null: missionNames List<string>");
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
