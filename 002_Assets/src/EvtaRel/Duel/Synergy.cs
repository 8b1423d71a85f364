/*
 * Helpers for synergy between two cards or two characters. Both public HasSynergy overloads return
 * false without using their arguments. The private GetSynergyCount overloads resolve card data,
 * either from card ids through FindCardDesc or from characters after skipping KO'd or differently
 * controlled ones. They then pass that data to the CardData overload, which counts how many of the
 * second card's synergy tags appear among the first card's.
 */
using System.Collections.Generic;

using EvtaRel.Data;
using Melvezo;

namespace EvtaRel.Duel
{
    public class Synergy
    {
        public Synergy()
        { }

        public static bool HasSynergy(Duel duel, PlayerNo playerNo, int cardId1, int cardId2)
        {
            return false;
        }

        public static bool HasSynergy(Duel duel, PlayerNo playerNo, Character ch1, Character ch2)
        {
            return false;
        }

        private static int GetSynergyCount(Duel duel, int cardId1, int cardId2)
        {
            CardDesc card1 = duel.FindCardDesc(cardId1);
            CardDesc card2 = duel.FindCardDesc(cardId2);

            // Cards with different controllers score 0 without loading any card data.
            if (card1.Controller != card2.Controller)
            {
                return 0;
            }

            EvtaRel.Data.CardData cardData1 = duel.CardFactory.GetCardData(card1.Name);
            EvtaRel.Data.CardData cardData2 = duel.CardFactory.GetCardData(card2.Name);

            return GetSynergyCount(cardData1, cardData2);
        }

        private static int GetSynergyCount(Duel duel, Character ch1, Character ch2)
        {
            // KO면 체크하지 않는다
            if (ch1.GetHp() <= 0 || ch2.GetHp() <= 0)
                return 0;
            // OwnerPlayer가 다른 리더는 시너지 체크 하지 않는다
            if (ch1.GetController() != ch2.GetController())
                return 0;

            Data.CardData cardData1 = duel.CardFactory.GetCardData(ch1.GetCardName());
            Data.CardData cardData2 = duel.CardFactory.GetCardData(ch2.GetCardName());
            return GetSynergyCount(cardData1, cardData2);
        }

        /// <summary>
        /// 시너지 총점을 구한다
        /// </summary>
        private static int GetSynergyCount(CardData card1, CardData card2)
        {
            int sum = 0;

            // The first card's non-empty tags go into a set, so repeated tags on it count once.
            HashSet<string> helper = new HashSet<string>();
            if (!card1.SynergyData1.IsNullOrEmpty())
                helper.Add(card1.SynergyData1);
            if (!card1.SynergyData2.IsNullOrEmpty())
                helper.Add(card1.SynergyData2);
            if (!card1.SynergyData3.IsNullOrEmpty())
                helper.Add(card1.SynergyData3);

            // Each of the second card's three tags is tested separately, so a tag it repeats
            // counts twice. For example, card1 {A, B} and card2 {A, A, C} give 2.
            if (!card2.SynergyData1.IsNullOrEmpty())
                if (helper.Contains(card2.SynergyData1))
                    sum++;
            if (!card2.SynergyData2.IsNullOrEmpty())
                if (helper.Contains(card2.SynergyData2))
                    sum++;
            if (!card2.SynergyData3.IsNullOrEmpty())
                if (helper.Contains(card2.SynergyData3))
                    sum++;

            return sum;
        }
    }
}
