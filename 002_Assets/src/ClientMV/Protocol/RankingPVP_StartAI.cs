/*
 * Declares the RankingPVP_StartAI pair: Arg gives a deck index, and Ret returns a DocumentPatch, a
 * PVPRoomInfo and a serializedDuel string. Its Ret holds the same room and duel fields as the Ret
 * in PVPRoom_ResumeDuel, plus the patch.
 */
using EvtaRel;
using DrasaBex;

namespace ClientMV.Protocol
{
    public class RankingPVP_StartAI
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
            public PVPRoomInfo roomInfo;
            public string serializedDuel;

            public Ret(DocumentPatch userPatch, PVPRoomInfo roomInfo, string serializedDuel)
            {
                this.userPatch = userPatch;
                this.roomInfo = roomInfo;
                this.serializedDuel = serializedDuel;
                // All three fields are set before the checks run, and each one is tested for null
                // only.
                Assert.IsNotNull(userPatch, "must not be null: userPatch DocumentPatch");
                Assert.IsNotNull(roomInfo, "must not be null: roomInfo PVPRoomInfo");
                Assert.IsNotNull(serializedDuel, "must not be null: serializedDuel string");
            }
        }
    }
}
