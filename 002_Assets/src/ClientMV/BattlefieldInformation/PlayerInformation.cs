/*
 * Gathers one player's state into readonly fields: resources, HP, knock-out count, conditions,
 * flags and the card lists of deck, hand, library, used zone and tokens, plus the card portal in
 * blitz mode. The duel is passed in only to read its type and, for a BlitzDuel, that player's card
 * portal. The parameterless constructor gives a placeholder with -1 numbers and empty lists.
 */
using EvtaRel;
using EvtaRel.Duel;
using System.Collections.Generic;

namespace ClientMV.BattlefieldInformation
{
    public class PlayerInformation
    {
        public readonly PlayerNo PlayerNo;
        public readonly int ResourceCount;

        public readonly int Hp;
        public readonly int HpMax;
        public readonly int KoCount;

        public readonly List<PlayerCondition> PlayerConditions;
        public readonly List<KeyValuePair<PlayerFlag, int>> Flags;

        public readonly List<CardDesc> HandCards;
        public readonly List<CardDesc> LibraryCards;
        public readonly List<CardDesc> UsedZoneCards;
        public readonly List<CardDesc> DeckCards;
        public readonly List<CardDesc> TokenCardList;
        public readonly List<CardDesc> CardPortalList;

        public PlayerInformation(Duel duel, Player player)
        {
            PlayerNo = player.PlayerNo;
            ResourceCount = player.ResourceCount;
            Hp = player.HP;
            HpMax = player.MaxHp;
            // KoCount is the player's record for the KnockOut objective type.
            KoCount = player.Records.Get(ObjectiveType.KnockOut);

            PlayerConditions = player.GetConditions();
            Flags = player.GetFlags();

            DeckCards = player.GetDeck().GetCards();
            HandCards = player.GetHand().GetCardList();
            LibraryCards = player.GetLibrary().GetCardList();
            UsedZoneCards = player.GetUsedZone().GetCardList();
            TokenCardList = player.GetTokenCardList();

            // In blitz mode CardPortalList is set only when the duel really is a BlitzDuel; if the
            // type check passes but the cast fails, the field stays null.
            if (duel.DuelType.IsBlitzMode())
            {
                if (duel is BlitzDuel blitzDuel)
                {
                    CardPortal cardPortal = blitzDuel.GetCardPortal(player.PlayerNo);
                    CardPortalList = cardPortal.GetCardList();
                }
            }
            else
            {
                // Outside blitz mode the portal list is empty rather than null.
                CardPortalList = new List<CardDesc>();
            }
        }

        /// <summary>
        /// Numbers use -1 as the placeholder; TokenCardList and CardPortalList are not assigned
        /// here and stay null, and PlayerNo keeps its default value.
        /// </summary>
        public PlayerInformation()
        {
            ResourceCount = -1;
            Hp = -1;
            HpMax = -1;
            KoCount = -1;
            PlayerConditions = new List<PlayerCondition>();
            Flags = new List<KeyValuePair<PlayerFlag, int>>();
            HandCards = new List<CardDesc>();
            LibraryCards = new List<CardDesc>();
            UsedZoneCards = new List<CardDesc>();
            DeckCards = new List<CardDesc>();
        }
    }
}
