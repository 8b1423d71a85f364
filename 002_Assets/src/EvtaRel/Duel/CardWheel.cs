/*
 * Holds the IDs of a player's deck cards that can come up on the slot machine. When built from a
 * duel, it copies each deck card ID in deck order and turns off trigger use for character cards.
 * The JSON constructor and Clone skip that pass and take the IDs as given.
 */
using System.Collections.Generic;
using UnityEngine;
using EvtaRel.Data;

namespace EvtaRel.Duel
{
    public class CardWheel : CardContainer
    {
        public CardWheel(Duel duel, Deck deck) : base(deck, new List<CardDesc>())
        {
            InitializeCardWheel(duel, deck);
        }

        [Newtonsoft.Json.JsonConstructor]
        public CardWheel(Deck deck, List<CardDesc> tokenCardList) : base(deck, tokenCardList)
        {
        }

        void InitializeCardWheel(Duel duel, Deck deck)
        {
            Clear();

            foreach (var desc in deck.GetCards())
            {
                Data.CardData cardData = duel.CardFactory.GetCardData(desc);
                if (cardData.cardType.IsCharacterCard())
                {
                    desc.IsTriggerUsable = false;     //トリガーカード設定はここで取ってしまう。
                }
                CardIdList.Add(desc.CardId);
            }
        }

        public CardWheel Clone(Deck deck)
        {
            CardWheel clone = new CardWheel(deck, new List<CardDesc>());
            clone.CardIdList.AddRange(CardIdList);
            return clone;
        }
    }
}
