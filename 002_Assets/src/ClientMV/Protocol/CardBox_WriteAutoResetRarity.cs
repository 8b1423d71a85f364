/*
 * CardBox_WriteAutoResetRarity call messages: Arg pairs a cardBoxKey with an autoResetRarity
 * value, and Ret returns userPatch, stored by its constructor without a null check.
 */
using EvtaRel;
using DrasaBex;
using System.Collections.Generic;

namespace ClientMV.Protocol
{
    public class CardBox_WriteAutoResetRarity
    {
        public class Arg : IJsonMessage
        {
            public string cardBoxKey;
            public CardRarity autoResetRarity;
            public Arg(string cardBoxKey, CardRarity autoResetRarity)
            {
                this.cardBoxKey = cardBoxKey;
                this.autoResetRarity = autoResetRarity;
                // Both arguments are asserted only after both fields are assigned, so the fields
                // are already set when the checks run.
                Assert.IsNotNull(cardBoxKey, "must not be null: cardBoxKey string");
                Assert.IsNotNull(autoResetRarity, "must not be null: autoResetRarity CardRarity");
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
