/*
 * Declares the PVPRoom_GetPVPRoomBasicInfo pair: an empty Arg, and a Ret whose constructor stores
 * one PVPRoomInfo and then asserts it is not null.
 */
using EvtaRel;
using DrasaBex;

namespace ClientMV.Protocol
{
    public class PVPRoom_GetPVPRoomBasicInfo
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
            public Ret(PVPRoomInfo roomInfo)
            {
                this.roomInfo = roomInfo;
                Assert.IsNotNull(roomInfo, "must not be null: roomInfo PVPRoomInfo");
            }
        }
    }
}
