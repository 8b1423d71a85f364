/*
 * Message pair for completing a quest event: Arg sends a linkTarget string instead of a quest
 * name, asserted non-null after assignment, and Ret returns one DocumentPatch.
 */
using EvtaRel;
using DrasaBex;
using System.Collections.Generic;

namespace ClientMV.Protocol
{
    public class Quest_CompleteQuestEvent
    {
        public class Arg : IJsonMessage
        {
            public string linkTarget;
            public Arg(string linkTarget)
            {
                this.linkTarget = linkTarget;
                Assert.IsNotNull(linkTarget, "must not be null: linkTarget string");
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
