/*
 * Collection_ReceiveCardReward call messages: Arg names the reward by rewardKey, which is asserted
 * non-null after it is stored, and Ret returns userPatch, stored by its constructor without a null
 * check.
 */
using EvtaRel;
using DrasaBex;
using System.Collections.Generic;

namespace ClientMV.Protocol
{
    public class Collection_ReceiveCardReward
    {
        public class Arg : IJsonMessage
        {
            public string rewardKey;
            public Arg(string rewardKey)
            {
                this.rewardKey = rewardKey;
                Assert.IsNotNull(rewardKey, "must not be null: rewardKey string");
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
