/*
 * CardBox_Reset call messages: Arg names the card box by cardBoxKey, which is asserted non-null
 * after it is stored, and Ret returns userPatch without a null check.
 */
using EvtaRel;
using DrasaBex;
using System.Collections.Generic;

namespace ClientMV.Protocol
{
    public class CardBox_Reset
    {
        public class Arg : IJsonMessage
        {
            public string cardBoxKey;
            public Arg(string cardBoxKey)
            {
                this.cardBoxKey = cardBoxKey;
                Assert.IsNotNull(cardBoxKey, "must not be null: cardBoxKey string");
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
