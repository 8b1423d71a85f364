/*
 * Message pair for starting an Infinity stage: Arg sends the stage id and a deck index, and Ret
 * returns a DocumentPatch, a PVPRoomInfo and the duel as a serialized string.
 */
using EvtaRel;
using DrasaBex;
using System.Collections.Generic;

namespace ClientMV.Protocol
{
    public class Infinity_Start
    {
        public class Arg : IJsonMessage
        {
            public string stageId;
            public int deckIndex;
            public Arg(string stageId, int deckIndex)
            {
                this.stageId = stageId;
                this.deckIndex = deckIndex;
                // Only stageId can be null, so it is the only value asserted; deckIndex is taken
                // as given, with no range check.
                Assert.IsNotNull(stageId, "must not be null: stageId string");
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
            }
        }
    }
}
