/*
 * Declares the FriendPVP_CancelInvitation pair, whose Arg and Ret are both empty IJsonMessage
 * types with parameterless constructors.
 */
using EvtaRel;
using DrasaBex;

namespace ClientMV.Protocol
{
    public class FriendPVP_CancelInvitation
    {
        public class Arg : IJsonMessage
        {
            public Arg()
            {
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
