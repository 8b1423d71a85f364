/*
 * Sorts card lists for the deck editor by a chosen key with fixed tie-breakers, and maps each sort
 * key to its display text. SortCardList works on any element type through a delegate that extracts
 * CardData. SortComparision walks the keys in order and stops at the first nonzero result. Keys
 * that depend on the player's copy of a card look it up in CardModule and treat unowned cards as
 * level 1. The Upradeable key also reads gold and particle balances from MoneyModule. Every key
 * except Name sorts highest first.
 */
using ClientMV.Data;
namespace ClientMV.DeckEditor
{
    using EvtaRel;
    using EvtaRel.Data;
    using EvtaRel.Duel;
    using System.Collections.Generic;
    using static ClientMV.Data.DB;
    using ClientMV.Protocol;
    using ClientMV.UI;
    using Melvezo;

    public class CardSortHelper
    {
        /// <summary>
        /// Lets the same sort run over any list element type by supplying how to get each element's
        /// CardData.
        /// </summary>
        public delegate CardData GetCardData<T>(T data);

        /// <summary>
        /// The chosen key comes first, followed by Rarity, Cost and Atk as tie-breakers, with the
        /// primary key left out of the tie-breakers. SortType.None and any unlisted value leave the
        /// list unchanged. List.Sort is not stable, so elements that are equal on every key may
        /// change their relative order. useLevel affects only the Atk and Hp keys.
        /// </summary>
        public static void SortCardList<T>(List<T> list, SortType sortType, GetCardData<T> getCardData, bool useLevel)
        {
            switch (sortType)
            {
                case SortType.Name:
                    list.Sort((T a, T b) => SortComparision(getCardData(a), getCardData(b), useLevel,
                        SortType.Name,
                        SortType.Rarity,
                        SortType.Cost,
                        SortType.Atk));
                    break;
                case SortType.Level:
                    list.Sort((T a, T b) => SortComparision(getCardData(a), getCardData(b), useLevel,
                        SortType.Level,
                        SortType.Rarity,
                        SortType.Cost,
                        SortType.Atk));
                    break;
                case SortType.Rarity:
                    list.Sort((T a, T b) => SortComparision(getCardData(a), getCardData(b), useLevel,
                        SortType.Rarity,
                        SortType.Cost,
                        SortType.Atk));
                    break;
                case SortType.Star:
                    list.Sort((T a, T b) => SortComparision(getCardData(a), getCardData(b), useLevel,
                        SortType.Star,
                        SortType.Rarity,
                        SortType.Cost,
                        SortType.Atk));
                    break;
                case SortType.Cost:
                    list.Sort((T a, T b) => SortComparision(getCardData(a), getCardData(b), useLevel,
                        SortType.Cost,
                        SortType.Rarity,
                        SortType.Atk));
                    break;
                case SortType.Atk:
                    list.Sort((T a, T b) => SortComparision(getCardData(a), getCardData(b), useLevel,
                        SortType.Atk,
                        SortType.Rarity,
                        SortType.Cost));
                    break;
                case SortType.Hp:
                    list.Sort((T a, T b) => SortComparision(getCardData(a), getCardData(b), useLevel,
                        SortType.Hp,
                        SortType.Rarity,
                        SortType.Cost,
                        SortType.Atk));
                    break;
                case SortType.GetTime:
                    list.Sort((T a, T b) => SortComparision(getCardData(a), getCardData(b), useLevel,
                        SortType.GetTime,
                        SortType.Rarity,
                        SortType.Cost,
                        SortType.Atk));
                    break;
                case SortType.Upradeable:
                    list.Sort((T a, T b) => SortComparision(getCardData(a), getCardData(b), useLevel,
                        SortType.Upradeable,
                        SortType.Rarity,
                        SortType.Cost,
                        SortType.Atk));
                    break;
            }
        }

        private static int SortComparision(CardData a, CardData b, bool useLevel, params SortType[] sortOrder)
        {
            // Looked up on every comparison, so the level-based keys always reflect the cards
            // currently owned.
            CardModule cardModule = GameSystem.FindModule<CardModule>();

            int result = 0;
            foreach (var key in sortOrder)
            {
                switch (key)
                {
                    case SortType.Name:
                        var aName = LocalizationDataRepository.TranslateText(a.currentAliasKey);
                        var bName = LocalizationDataRepository.TranslateText(b.currentAliasKey);

                        // Cards with an empty translated name go after named ones. With a empty
                        // and b named, the result is 1 - 0 = 1, so a sorts after b. When both are
                        // empty the result is 0 and the next key decides.
                        if (aName.IsNullOrEmpty() || bName.IsNullOrEmpty())
                        {
                            result = (aName.IsNullOrEmpty() ? 1 : 0) - (bName.IsNullOrEmpty() ? 1 : 0);
                            break;
                        }
                        result = aName.CompareTo(bName);
                        break;
                    case SortType.Level:
                        var cardA = cardModule.GetCard(a.name);
                        var cardB = cardModule.GetCard(b.name);

                        // A card the player does not own counts as level 1.
                        var aLevel = cardA == null ? 1 : cardA.level;
                        var bLevel = cardB == null ? 1 : cardB.level;

                        result = bLevel.CompareTo(aLevel);
                        break;
                    case SortType.Rarity:
                        result = b.rarity.CompareTo(a.rarity);
                        break;
                    case SortType.Star:
                        var cardC = cardModule.GetCard(a.name);
                        var cardD = cardModule.GetCard(b.name);

                        var aLevelC = cardC == null ? 1 : cardC.level;
                        var bLevelD = cardD == null ? 1 : cardD.level;

                        // Stars are the level plus the rarity's integer value. For example, level
                        // 3 with a rarity value of 2 gives 5, which sorts ahead of a level 1 card
                        // with a rarity value of 3, which gives 4.
                        var aStar = aLevelC + (int)a.rarity;
                        var bStar = bLevelD + (int)b.rarity;

                        result = bStar.CompareTo(aStar);
                        break;
                    case SortType.Cost:
                        var compareCost = b.cost;

                        result = compareCost.CompareTo(a.cost);
                        break;
                    case SortType.Atk:
                        var cardE = cardModule.GetCard(a.name);
                        var cardF = cardModule.GetCard(b.name);

                        // When useLevel is false, both cards are scaled at level 1, so the
                        // comparison reflects their base stats only.
                        var aLevelE = !useLevel || cardE == null ? 1 : cardE.level;
                        var bLevelF = !useLevel || cardF == null ? 1 : cardF.level;

                        var aLevelAtk = DuelCalculator.GetCharacterAttackByLevel(a.atk,
                            CardLevelEnhanceDataRepository.EnhanceTable,
                            aLevelE,
                            a.rarity,
                            0);
                        var bLevelAtk = DuelCalculator.GetCharacterAttackByLevel(b.atk,
                            CardLevelEnhanceDataRepository.EnhanceTable,
                            bLevelF,
                            b.rarity,
                            0);

                        result = bLevelAtk.CompareTo(aLevelAtk);
                        break;
                    case SortType.Hp:
                        var cardG = cardModule.GetCard(a.name);
                        var cardH = cardModule.GetCard(b.name);

                        var aLevelHp = !useLevel || cardG == null ? 1 : cardG.level;
                        var bLevelHp = !useLevel || cardH == null ? 1 : cardH.level;

                        // HP is scaled by the same level formula and enhance table as attack,
                        // using the card's hp as the base value.
                        var aHp = DuelCalculator.GetCharacterAttackByLevel(
                            a.hp,
                            CardLevelEnhanceDataRepository.EnhanceTable,
                            aLevelHp,
                            a.rarity,
                            0); ;
                        var bHp = DuelCalculator.GetCharacterAttackByLevel(
                            b.hp,
                            CardLevelEnhanceDataRepository.EnhanceTable,
                            bLevelHp,
                            b.rarity,
                            0);

                        result = bHp.CompareTo(aHp);
                        break;
                    case SortType.GetTime:
                        var cardI = cardModule.GetCard(a.name);
                        var cardJ = cardModule.GetCard(b.name);


                        // Cards the player does not own get 0, so they sort after every owned
                        // card.
                        var aDate = cardI == null ? 0 : cardI.lastUpdatedAt.RawValue;
                        var bDate = cardJ == null ? 0 : cardJ.lastUpdatedAt.RawValue;

                        result = bDate.CompareTo(aDate);
                        break;
                    case SortType.Upradeable:
                        var myCardA = cardModule.GetCard(a.name);
                        // The available count is the extra copies plus the particles that can be
                        // converted into cards. The requirement comes from the card's rarity and
                        // current level.
                        var cardDataA = myCardA == null ? a : CardDataRepository.GetCardData(myCardA.cardName.RawValue);
                        var aLevelU = myCardA == null ? 1 : myCardA.level;
                        int countA = myCardA == null ? 0 : (myCardA.extra + ParticleToCard(cardDataA.rarity));
                        int requiredCountA = CardLevelUpRepository.GetRequiredCount(a.rarity, aLevelU);
                        int requiredGoldA = CardLevelUpRepository.GetRequiredGold(a.rarity, aLevelU);

                        int aValue = 0;

                        var myCardB = cardModule.GetCard(b.name);
                        var cardDataB = myCardB == null ? b : CardDataRepository.GetCardData(myCardB.cardName.RawValue);
                        var bLevelU = myCardB == null ? 1 : myCardB.level;
                        int countB = myCardB == null ? 0 : myCardB.extra + ParticleToCard(cardDataB.rarity);
                        int requiredCountB = CardLevelUpRepository.GetRequiredCount(b.rarity, bLevelU);
                        int requiredGoldB = CardLevelUpRepository.GetRequiredGold(b.rarity, bLevelU);

                        int bValue = 0;

                        // The gold balance is read once per comparison and treated as 0 if the
                        // query fails.
                        MoneyModule.GetMoneyQuery getGoldQuery = new MoneyModule.GetMoneyQuery(MoneyType.Gold.RawValue);

                        int balance = 0;
                        if (getGoldQuery.Query())
                        {
                            balance = getGoldQuery.Money;
                        }

                        if (requiredCountA <= 0)
                        {
                            aValue -= int.MinValue;
                        }
                        if (requiredCountB <= 0)
                        {
                            bValue -= int.MinValue;
                        }

                        // A card scores +1 when it has enough copies, and +1 more when gold also
                        // covers the cost. The higher score sorts first.
                        if (countA >= requiredCountA)
                        {
                            aValue += 1;
                            if (balance >= requiredGoldA)
                            {
                                aValue += 1;
                            }
                        }
                        if (countB >= requiredCountB)
                        {
                            bValue += 1;
                            if (balance >= requiredGoldB)
                            {
                                bValue += 1;
                            }
                        }

                        result = bValue.CompareTo(aValue);
                        // On equal scores, the card closer to its copy requirement goes first. For
                        // example, 3 of 5 gives 0.6, which sorts ahead of 1 of 4, which gives
                        // 0.25.
                        if (result == 0)
                        {
                            float aTemp = (float)countA / requiredCountA;
                            result = ((float)countB / requiredCountB).CompareTo(aTemp);
                        }

                        break;
                }

                if (result != 0)
                {
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Converts the rarity's particle currency balance into whole cards by integer division.
        /// For example, 250 particles at a ratio of 100 gives 2. A failed balance query is logged
        /// and counts as 0.
        /// </summary>
        private static int ParticleToCard(CardRarity rarity)
        {
            var rarityData = CardRarityDataRepository.Data[rarity];

            var moneyType = rarityData.ParticleName;

            var query = new MoneyModule.GetMoneyQuery(moneyType);
            if (!query.Query())
            {
                Trace.Error("Invalid Money Type - Particle");
                return 0;
            }
            return query.Money / rarityData.RatioOfExtraToParticle;
        }

        /// <summary>
        /// Returns the localized label for each sort key. Upradeable reads the key ending in
        /// "Upgradable", None returns the literal "None", and any other value returns "Error".
        /// </summary>
        public static string GetSortText(SortType sortType)
        {
            switch (sortType)
            {
                case SortType.Name:
                    return LocalizationDataRepository.TranslateText("Text/DeckEditor/SortType/Name");
                case SortType.Level:
                    return LocalizationDataRepository.TranslateText("Text/DeckEditor/SortType/Level");
                case SortType.Rarity:
                    return LocalizationDataRepository.TranslateText("Text/DeckEditor/SortType/Rarity");
                case SortType.Star:
                    return LocalizationDataRepository.TranslateText("Text/DeckEditor/SortType/Star");
                case SortType.Cost:
                    return LocalizationDataRepository.TranslateText("Text/DeckEditor/SortType/Cost");
                case SortType.Atk:
                    return LocalizationDataRepository.TranslateText("Text/DeckEditor/SortType/Atk");
                case SortType.Hp:
                    return LocalizationDataRepository.TranslateText("Text/DeckEditor/SortType/Hp");
                case SortType.GetTime:
                    return LocalizationDataRepository.TranslateText("Text/DeckEditor/SortType/GetTime");
                case SortType.Upradeable:
                    return LocalizationDataRepository.TranslateText("Text/DeckEditor/SortType/Upgradable");
                case SortType.None:
                    return "None";
                default: return "Error";
            }
        }
    }
}
