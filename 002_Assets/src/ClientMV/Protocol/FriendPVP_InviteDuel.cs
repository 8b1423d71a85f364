/*
 * Declares the FriendPVP_InviteDuel pair: Arg gives a DuelType, the target's long user id, a
 * pvpVersion string and a deck index, and Ret is empty.
 */
using EvtaRel;
using DrasaBex;

namespace ClientMV.Protocol
{
    public class FriendPVP_InviteDuel
    {
        public class Arg : IJsonMessage
        {
            public DuelType duelType;
            public long targetUserId;
            public string pvpVersion;
            public int deckIndex;
            public Arg(DuelType duelType, long targetUserId, string pvpVersion, int deckIndex)
            {
                this.duelType = duelType;
                this.targetUserId = targetUserId;
                this.pvpVersion = pvpVersion;
                this.deckIndex = deckIndex;
                // pvpVersion is the only reference field and the only one checked. An empty string
                // still passes.
                Assert.IsNotNull(pvpVersion, "must not be null: pvpVersion string");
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
