/*
 * Collection_ReceiveStarReward call messages: Arg names a reward by rewardKey and chapter, both
 * strings, and Ret returns userPatch without a null check.
 */
using EvtaRel;
using DrasaBex;
using System.Collections.Generic;

namespace ClientMV.Protocol
{
    public class Collection_ReceiveStarReward
    {
        public class Arg : IJsonMessage
        {
            public string rewardKey;
            public string chapter;
            public Arg(string rewardKey, string chapter)
            {
                this.rewardKey = rewardKey;
                this.chapter = chapter;
                // Both strings are asserted only after both fields are assigned, in declaration
                // order.
                Assert.IsNotNull(rewardKey, "must not be null: rewardKey string");
                Assert.IsNotNull(chapter, "must not be null: chapter string");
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
