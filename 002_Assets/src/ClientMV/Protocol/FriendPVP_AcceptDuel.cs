/*
 * Declares the FriendPVP_AcceptDuel pair: Arg gives the inviter's long user id and a deck index,
 * and Ret carries a DocumentPatch.
 */
using EvtaRel;
using DrasaBex;

namespace ClientMV.Protocol
{
    public class FriendPVP_AcceptDuel
    {
        public class Arg : IJsonMessage
        {
            public long inviterUserId;
            public int deckIndex;
            public Arg(long inviterUserId, int deckIndex)
            {
                this.inviterUserId = inviterUserId;
                this.deckIndex = deckIndex;
            }
        }

        public class Ret : IJsonMessage
        {
            public DocumentPatch userPatch;
            /// <summary>
            /// No null check, so a null userPatch is accepted.
            /// </summary>
            public Ret(DocumentPatch userPatch)
            {
                this.userPatch = userPatch;
            }
        }
    }
}
