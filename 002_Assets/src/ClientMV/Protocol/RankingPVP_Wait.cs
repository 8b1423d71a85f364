/*
 * Declares the RankingPVP_Wait pair: Arg gives a deck index, and Ret carries a DocumentPatch.
 */
using EvtaRel;
using DrasaBex;

namespace ClientMV.Protocol
{
    public class RankingPVP_Wait
    {
        public class Arg : IJsonMessage
        {
            public int deckIndex;
            public Arg(int deckIndex)
            {
                this.deckIndex = deckIndex;
            }
        }

        public class Ret : IJsonMessage
        {
            public DocumentPatch userPatch;
            /// <summary>
            /// No null check on userPatch here, so null is stored as given.
            /// </summary>
            public Ret(DocumentPatch userPatch)
            {
                this.userPatch = userPatch;
            }
        }
    }
}
