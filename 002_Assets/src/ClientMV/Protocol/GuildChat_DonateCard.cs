/*
 * Payloads for donating a card through guild chat. The request sends a last index, a chat index
 * and a target user ID, all longs. The reply carries a user document patch, a list of guild chat
 * items and a parcel output, each assigned by its constructor.
 */
using EvtaRel;
using DrasaBex;
using System.Collections.Generic;

namespace ClientMV.Protocol
{
    public class GuildChat_DonateCard
    {
        public class Arg : IJsonMessage
        {
            public long lastIndex;
            public long chatIndex;
            public long targetUserId;
            public Arg(long lastIndex, long chatIndex, long targetUserId)
            {
                this.lastIndex = lastIndex;
                this.chatIndex = chatIndex;
                this.targetUserId = targetUserId;
            }
        }

        public class Ret : IJsonMessage
        {
            public DocumentPatch userPatch;
            public List<GuildChatItem> items;
            public ParcelOutput parcelOutput;
            public Ret(DocumentPatch userPatch, List<GuildChatItem> items, ParcelOutput parcelOutput)
            {
                this.userPatch = userPatch;
                this.items = items;
                this.parcelOutput = parcelOutput;
            }
        }
    }
}
