/*
 * Payloads for the Infinity skip call. The request picks a deck by index. The reply brings a user
 * document patch, PVP room info, a duel serialized as a string, and the ID of the next stage.
 */
using EvtaRel;
using DrasaBex;
using System.Collections.Generic;

namespace ClientMV.Protocol
{
    public class Infinity_Skip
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
            public string nextStageId;
            public Ret(DocumentPatch userPatch, PVPRoomInfo roomInfo, string serializedDuel, string nextStageId)
            {
                this.userPatch = userPatch;
                this.roomInfo = roomInfo;
                this.serializedDuel = serializedDuel;
                this.nextStageId = nextStageId;
            }
        }
    }
}
