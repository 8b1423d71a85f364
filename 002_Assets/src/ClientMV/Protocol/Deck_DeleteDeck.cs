/*
 * Declares the Deck_DeleteDeck pair: Arg picks a deck by int index, and Ret returns a non-null
 * DocumentPatch.
 */
using EvtaRel;
using DrasaBex;

namespace ClientMV.Protocol
{
    public class Deck_DeleteDeck
    {
        public class Arg : IJsonMessage
        {
            public int deckIndex;
            /// <summary>
            /// deckIndex is stored with no range check, so negative values pass the constructor.
            /// </summary>
            public Arg(int deckIndex)
            {
                this.deckIndex = deckIndex;
            }
        }

        public class Ret : IJsonMessage
        {
            public DocumentPatch userPatch;
            public Ret(DocumentPatch userPatch)
            {
                this.userPatch = userPatch;
                Assert.IsNotNull(userPatch, "must not be null: userPatch DocumentPatch");
            }
        }
    }
}
