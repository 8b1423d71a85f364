/*
 * Declares the PVPRoom_ResumeDuel pair: an empty Arg, and a Ret carrying a PVPRoomInfo and a
 * serializedDuel string.
 */
using EvtaRel;
using DrasaBex;

namespace ClientMV.Protocol
{
    public class PVPRoom_ResumeDuel
    {
        public class Arg : IJsonMessage
        {
            public Arg()
            {
            }
        }

        public class Ret : IJsonMessage
        {
            public PVPRoomInfo roomInfo;
            public string serializedDuel;
            public Ret(PVPRoomInfo roomInfo, string serializedDuel)
            {
                this.roomInfo = roomInfo;
                this.serializedDuel = serializedDuel;
                // Both fields are set before either check runs. Only null is tested, so an empty
                // serializedDuel passes.
                Assert.IsNotNull(roomInfo, "must not be null: roomInfo PVPRoomInfo");
                Assert.IsNotNull(serializedDuel, "must not be null: serializedDuel string");
            }
        }
    }
}
