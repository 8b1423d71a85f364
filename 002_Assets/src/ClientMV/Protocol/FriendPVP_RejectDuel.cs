/*
 * Declares the FriendPVP_RejectDuel pair: Arg carries only the inviter's long user id, and Ret is
 * empty.
 */
using EvtaRel;
using DrasaBex;

namespace ClientMV.Protocol
{
    public class FriendPVP_RejectDuel
    {
        public class Arg : IJsonMessage
        {
            public long inviterUserId;
            public Arg(long inviterUserId)
            {
                this.inviterUserId = inviterUserId;
            }
        }

        public class Ret : IJsonMessage
        {
            public Ret()
            {
            }
        }
    }
}
