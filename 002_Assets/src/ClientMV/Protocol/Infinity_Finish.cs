/*
 * Message pair for finishing an Infinity stage: Arg identifies the stage by a string id, asserted
 * non-null after assignment, and Ret carries back a single DocumentPatch.
 */
using EvtaRel;
using DrasaBex;
using System.Collections.Generic;

namespace ClientMV.Protocol
{
    public class Infinity_Finish
    {
        public class Arg : IJsonMessage
        {
            public string stageId;
            public Arg(string stageId)
            {
                this.stageId = stageId;
                Assert.IsNotNull(stageId, "must not be null: stageId string");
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
