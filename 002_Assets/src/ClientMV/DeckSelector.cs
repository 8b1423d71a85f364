/*
 * Answers a deck-list request by building one DeckData per deck slot and dispatching the list with
 * the current deck index. GetDeckDataList always returns exactly MAX_DECK entries. Slots that have
 * a saved deck get card data, card levels, leader data and leader offset data. The remaining slots
 * keep empty lists and null leader fields. Card levels come from the player's owned card rows,
 * matched by card name.
 */
using System.Collections.Generic;
using ClientMV.Data;
using EvtaRel.Data;
using Melvezo;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV
{
    using static ClientMV.Data.DB;

    /// <summary>
    /// CardDataList and CardLevelList are parallel: the entry at the same position in each list
    /// describes the same deck card.
    /// </summary>
    public class DeckData
    {
        public List<CardData> CardDataList;
        public List<int> CardLevelList;
        public LeaderData LeaderData;
        public LeaderOffsetData OffsetData;
    }

    public class DeckSelector : Module
    {
        public class Call_DeckList : MessageBase
        { }

        public class SetDeckList : MessageBase
        {
            public List<DeckData> DeckDataList;
            public int CurrentIndex;
        }

        [Injection] private CardModule card;
        [Injection] private DeckModule deck;

        private const int MAX_DECK = 5;

        public int CurrentDeckIndex
        {
            get
            {
                return deck.CurrentDeckIndex;
            }
        }

        [Handler]
        private void OnShowSelector(Call_DeckList msg)
        {
            var setCall = new SetDeckList();
            setCall.DeckDataList = GetDeckDataList();
            setCall.CurrentIndex = deck.CurrentDeckIndex;
            setCall.Dispatch();
        }

        public List<DeckData> GetDeckDataList()
        {
            var cards = new List<Protocol.CardRow>(card.GetAllCards());
            var deckDataList = new List<DeckData>();
            for (var i = 0; i < MAX_DECK; i++)
            {
                var cardDataList = new List<CardData>();
                var cardLevelList = new List<int>();
                LeaderData leaderData = null;
                LeaderOffsetData leaderOffsetData = null;
                // Slots past the saved deck count keep empty lists and null leader data. For
                // example, with two decks, slots 2 to 4 are empty entries.
                if (i < deck.GetDeckCount())
                {
                    foreach (var cardInfo in deck.GetDeckInfoByIndex(i).Cards)
                    {
                        // Finds the owned card row by raw card name so its level can be read. The
                        // card data then comes from the repository under that same name.
                        var protocolCard = cards.Find(_card => _card.cardName.RawValue == cardInfo.CardName);
                        var cardData =
                            CardDataRepository.GetCardData(protocolCard.cardName.RawValue);
                        cardDataList.Add(cardData);
                        cardLevelList.Add(protocolCard.level);
                    }

                    var leaderName = deck.GetDeckInfoByIndex(i).LeaderCard;
                    leaderData = LeaderDataRepository.Find(leaderName);
                    leaderOffsetData =
                        LeaderDataRepository.GetOffsetData(leaderName, LeaderDataResolutions.ScreenResolution.Res_Properly);
                }

                // Each slot adds exactly one entry, so list position equals deck slot index.
                deckDataList.Add(new DeckData { 
                    CardDataList = cardDataList,
                    CardLevelList = cardLevelList,
                    LeaderData = leaderData,
                    OffsetData = leaderOffsetData });
            } 
            
            return deckDataList;
        }
    }
}
