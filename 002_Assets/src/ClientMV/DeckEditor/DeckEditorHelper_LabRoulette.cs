/*
 * Sets up the deck editor for the Laboratory_Roulette deck type. It filters by cost, rarity,
 * level, card type, ability and season, and sets ViewUpgradeButton, ViewDecomposeButton and
 * VIewGetInfoButton to false. It offers every card from the card module as a binder entry.
 */
using System.Collections.Generic;

namespace ClientMV.DeckEditor
{
    public class DeckEditorHelper_LabRoulette : DeckEditorHelper
    {
        public DeckEditorHelper_LabRoulette()
        {
            this.UsedFilterList = new List<UI.FilterType>
        {
            UI.FilterType.Cost,
            UI.FilterType.Rarity,
            UI.FilterType.Level,
            UI.FilterType.CardType,
            UI.FilterType.Ability,
            UI.FilterType.Season
        };

            this.ViewUpgradeButton = false;
            this.ViewDecomposeButton = false;
            this.VIewGetInfoButton = false;
        }

        public override DeckType DeckType => DeckType.Laboratory_Roulette;

        public override List<CardElement> GetBinderList()
        {
            var cardModule = Melvezo.GameSystem.FindModule<CardModule>();
            var cardList = new List<CardElement>();
            var index = 0;

            foreach (var cardData in cardModule.GetAllCards())
            {
                // Indexes follow GetAllCards enumeration order from 0, and every element gets
                // false as its third argument.
                cardList.Add(new CardElement(cardData, index, false));
                index++;
            }

            return cardList;
        }
    }
}
