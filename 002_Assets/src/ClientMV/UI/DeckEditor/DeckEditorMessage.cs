/*
 * Groups the deck editor's message and query types as nested classes of DeckEditorMessage, each
 * holding only fields. MessageBase types are dispatched one way; QueryBase types have QueryReply
 * fields that a responder fills.
 */
using System;
using Melvezo;
using System.Collections.Generic;
using EvtaRel;
using ClientMV.DeckEditor;

namespace ClientMV.UI.DeckEditor
{
	public class DeckEditorMessage
	{
        public class AddToDeck : MessageBase
        {
            /// <summary>
            /// Target deck slot and the card to place there.
            /// </summary>
            public int SlotIndex;
            public int CardIndex;
        }

        public class RemoveFromDeck : MessageBase
        {
            /// <summary>
            /// The detail popup sends the shown card element's Index here.
            /// </summary>
            public int CardIndex;
        }

        public class AddDeckByDeckCode : MessageBase
        {
            /// <summary>
            /// Card IDs that make up the deck to add.
            /// </summary>
            public List<int> CardIDList;
        }

        public class UpdateCardAndOpenDetailPopup : MessageBase
        {
            public string CardName;
        }

        public class UpdateCard : MessageBase
        {
            public string CardName;
        }

        public class UpdateDeckCard: MessageBase
        {
            public int SlotIndex;
            public CardElement CardElement;
        }

        public class UpdateBinderCard : MessageBase
        {
            public CardElement CardElement;
        }

        public class GetLeaderListLeaderSlot : QueryBase
        {
            /// <summary>
            /// LeaderName is the input; the scroll item and its index are replies.
            /// </summary>
            [QueryReply] public LeaderScrollItem LeaderItem;
            [QueryReply] public int Index;

            public string LeaderName;
        }

        // 덱 편집 바인더의 지금 필터 (BinderContainer 가 답한다)
        public class GetFilterData : QueryBase
        {
            [QueryReply] public FilterData FilterData;
        }
    }
}
