/*
 * Declares the Card_LevelUp pair: Arg names one card, and Ret returns a DocumentPatch together
 * with an int rewardExp.
 */
using EvtaRel;
using DrasaBex;

namespace ClientMV.Protocol
{
    public class Card_LevelUp
    {
        public class Arg : IJsonMessage
        {
            public CardName cardName;
            public Arg(CardName cardName)
            {
                this.cardName = cardName;
                Assert.IsNotNull(cardName, "must not be null: cardName CardName");
            }
        }

        public class Ret : IJsonMessage
        {
            public DocumentPatch userPatch;
            public int rewardExp;
            /// <summary>
            /// Only userPatch is null-checked. rewardExp is a value type and is stored with no
            /// range check.
            /// </summary>
            public Ret(DocumentPatch userPatch, int rewardExp)
            {
                this.userPatch = userPatch;
                this.rewardExp = rewardExp;
                Assert.IsNotNull(userPatch, "must not be null: userPatch DocumentPatch");
            }
        }
    }
}
