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
            public int SlotIndex;
            public int CardIndex;
        }

        public class RemoveFromDeck : MessageBase
        {
            public int CardIndex;
        }

        public class AddDeckByDeckCode : MessageBase
        {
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
            [QueryReply] public LeaderScrollItem LeaderItem;
            [QueryReply] public int Index;

            public string LeaderName;
        }
    }
}
