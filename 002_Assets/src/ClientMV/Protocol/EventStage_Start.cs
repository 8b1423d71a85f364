/*
 * EventStage_Start call messages: Arg sends a stageId, the deck index to use and whether to use an
 * entrance ticket, and Ret returns userPatch without a null check.
 */
using EvtaRel;
using DrasaBex;
using System.Collections.Generic;

namespace ClientMV.Protocol
{
    public class EventStage_Start
    {
        public class Arg : IJsonMessage
        {
            public string stageId;
            public int deckIndex;
            public bool useEntranceTicket;
            public Arg(string stageId, int deckIndex, bool useEntranceTicket)
            {
                this.stageId = stageId;
                this.deckIndex = deckIndex;
                this.useEntranceTicket = useEntranceTicket;
                // Only stageId is asserted, and deckIndex and the ticket flag are value types that
                // pass unchecked.
                Assert.IsNotNull(stageId, "must not be null: stageId string");
            }
        }

        public class Ret : IJsonMessage
        {
            public DocumentPatch userPatch;
            public Ret(DocumentPatch userPatch)
            {
                this.userPatch = userPatch;
            }
        }
    }
}
