/*
 * Deck editor settings for the Sakaar deck type: a fixed filter set, hidden upgrade, decompose and
 * info buttons, binder cards from the Sakaar Arena card list, and a leader list with variant
 * leaders removed.
 */
using System.Collections.Generic;
using System.Linq;
using ClientMV.Data;
using ClientMV.UI;
using EvtaRel;
using IxmeZa;
using SELRINOR.Network;

namespace ClientMV.DeckEditor
{

    public class DeckEditorHelper_SakaarArena : DeckEditorHelper
    {
        public override DeckType DeckType
        {
            get { return DeckType.Sakaar; }
        }

        public DeckEditorHelper_SakaarArena() : base()
        {
            UsedFilterList = new List<FilterType>()
            {
                FilterType.Cost, FilterType.Rarity, FilterType.CardType, FilterType.Ability, FilterType.Season, FilterType.Synergy
            };

            ViewUpgradeButton = false;
            ViewDecomposeButton = false;
            VIewGetInfoButton = false;
        }

        public override List<CardElement> GetBinderList()
        {
            var list = new List<CardElement>();
            var count = 0;
            foreach (var cardData in DB.CardDataRepository.GetAllSakaarArenaCards())
            {
                // Legendary cards are listed at level 1 and every other rarity at its maximum
                // level; count gives each element its position in the binder.
                var cardLevel = cardData.rarity == CardRarity.Legendary ? 1 : cardData.maxCardLevel;

                list.Add(new CardElement(cardData.name, cardLevel, 0, count, false, false));
                ++count;
            }

            return list;
        }

        public override List<LeaderData> GetLeaderList()
        {
            var list = base.GetLeaderList();
            foreach (var leaderData in DB.LeaderDataRepository.GetPlayerUsableAllLeader())
            {
                if (!list.Contains(leaderData))
                    list.Add(leaderData);
            }

            // Base leaders come first, player-usable leaders are appended if not already present,
            // and then every VariantLeaderData is filtered out.
            return list.Where(leaderData => !(leaderData is VariantLeaderData)).ToList();
        }
    }
}
