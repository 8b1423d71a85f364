/*
 * Declares the Deck_Rename pair: Arg gives a deck index and a new name string, and Ret returns a
 * non-null DocumentPatch.
 */
using EvtaRel;
using DrasaBex;

namespace ClientMV.Protocol
{
    public class Deck_Rename
    {
        public class Arg : IJsonMessage
        {
            public int deckIndex;
            public string newName;
            public Arg(int deckIndex, string newName)
            {
                this.deckIndex = deckIndex;
                this.newName = newName;
                // Only null is rejected here, so an empty newName passes; deckIndex has no range
                // check.
                Assert.IsNotNull(newName, "must not be null: newName string");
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
