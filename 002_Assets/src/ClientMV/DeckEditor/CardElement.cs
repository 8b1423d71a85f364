/*
 * Pairs a card's static data with one player's copy of it and the editor's per-card flags. Both
 * main constructors look the card up by name in CardDataRepository. They also compute the count
 * and gold needed for the next level from the card's rarity and current level. They differ only in
 * taking a server row or explicit values.
 */
namespace ClientMV.DeckEditor
{
    using ClientMV.Protocol;
    using EvtaRel.Data;
    using static ClientMV.Data.DB;

    public class CardElement
    {
        public bool IsNewCard { get; set; }
        public bool IsInDeck { get; set; }
        public bool IsRecommend { get; set; }

        /// <summary>
        /// Position in the binder list this element was built for; deck auto-completion reads
        /// binder entries back by this value.
        /// </summary>
        public readonly int Index;

        public readonly CardData CardData;

        public readonly int Level;
        public readonly int Extra;

        public readonly int NextLevelUpCount;
        public readonly int NextLevelUpGold;

        public bool HasIndicator;

        public CardElement(CardRow serverCard, int index, bool isNewCard, bool hasIndicator)
        {
            Index = index;
            CardData = CardDataRepository.GetCardData(serverCard.cardName.RawValue);
            Level = serverCard.level;
            Extra = serverCard.extra;
            NextLevelUpCount = CardLevelUpRepository.GetRequiredCount(CardData.rarity, Level);
            NextLevelUpGold = CardLevelUpRepository.GetRequiredGold(CardData.rarity, Level);
            IsNewCard = isNewCard;
            HasIndicator = hasIndicator;
            IsInDeck = false;
        }

        public CardElement(string cardName, int level, int extra, int index, bool isNewCard, bool hasIndicator)
        {
            Index = index;
            CardData = CardDataRepository.GetCardData(cardName);
            Level = level;
            Extra = extra;
            NextLevelUpCount = CardLevelUpRepository.GetRequiredCount(CardData.rarity, Level);
            NextLevelUpGold = CardLevelUpRepository.GetRequiredGold(CardData.rarity, Level);
            IsNewCard = isNewCard;
            HasIndicator = hasIndicator;
            IsInDeck = false;
        }

        /// <summary>
        /// Same as the four-argument server constructor, with the indicator off.
        /// </summary>
        public CardElement(CardRow serverCard, int index, bool isNewCard) : this(serverCard, index, isNewCard, false)
        {
        }
    }
}
