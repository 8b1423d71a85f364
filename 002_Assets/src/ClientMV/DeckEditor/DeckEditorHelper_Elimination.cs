/*
 * Configures the Elimination deck editor. It has no CardType filter, hides the upgrade, decompose
 * and get-info buttons, and builds a binder that leaves out event cards. Saved settings use keys
 * starting with "Elimination".
 */
namespace ClientMV.DeckEditor
{
    using SELRINOR.Network;
    using ClientMV.Protocol;
    using EvtaRel.Data;
    using System.Collections.Generic;
    using UI;
    using static ClientMV.Data.DB;
    using CardType = EvtaRel.Data.CardType;

    public class DeckEditorHelper_Elimination : DeckEditorHelper
    {
        public override DeckType DeckType
        {
            get { return DeckType.Elimination; }
        }

        public DeckEditorHelper_Elimination()
        {
            UsedFilterList = new List<FilterType>(new FilterType[]
                {
                    FilterType.Cost,
                    FilterType.Rarity,
                    FilterType.Level,
                    FilterType.Ability,
                    FilterType.Season,
                });

            ViewUpgradeButton = false;
            ViewDecomposeButton = false;
            VIewGetInfoButton = false;
        }

        public override List<CardElement> GetBinderList()
        {
            var module = Melvezo.GameSystem.FindModule<CardModule>();
            var result = new List<CardElement>();
            int index = 0;

            foreach (var serverCard in module.GetAllCards())
            {
                var cardData = CardDataRepository.GetCardData(serverCard.cardName.RawValue);
                // Event cards are skipped before index is incremented, so Index still equals each
                // element's position in the returned list. Deck auto-completion needs this when it
                // reads binderList by Index.
                if(cardData.cardType == CardType.EventCard)
                {
                    continue;
                }

                // New-card and indicator flags are always false in this mode.
                result.Add(new CardElement(serverCard, index, false, false));
                ++index;
            }

            return result;
        }
    }
}
