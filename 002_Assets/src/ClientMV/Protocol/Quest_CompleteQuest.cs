/*
 * Message pair for completing a quest: Arg names the quest by a string, asserted non-null after
 * assignment, and Ret carries back one DocumentPatch.
 */
using EvtaRel;
using DrasaBex;
using System.Collections.Generic;

namespace ClientMV.Protocol
{
    public class Quest_CompleteQuest
    {
        public class Arg : IJsonMessage
        {
            public string questName;
            public Arg(string questName)
            {
                this.questName = questName;
                Assert.IsNotNull(questName, "must not be null: questName string");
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
