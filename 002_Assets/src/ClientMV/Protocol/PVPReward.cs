/*
 * Two reward records: one pairs a money type with another money type and an integer rate, and the
 * other groups a duel drop entry's key, card rarity, per-duel count, fixed gold and exp amounts,
 * and six ratio fields; each constructor copies its arguments into fields one to one.
 */
using EvtaRel;
using DrasaBex;

namespace ClientMV.Protocol
{
    public class ExchangeRateData
    {
        public MoneyType Name;                          //환전수수료 아이디
        public MoneyType ExchangeMoneyType;             //환전 재화
        public int ExchangeRate;                        //환전 수수료

        //Constructor
        public ExchangeRateData(MoneyType Name, MoneyType ExchangeMoneyType, int ExchangeRate)
        {
            // Name and ExchangeMoneyType share the MoneyType enum, so nothing here stops both from
            // holding the same value.
            this.Name = Name;
            this.ExchangeMoneyType = ExchangeMoneyType;
            this.ExchangeRate = ExchangeRate;
        }
    }

    public class DuelDropRewardData
    {
        public string RewardKey;
        public CardRarity CardRarity;
        public int PerDuel;

        public int Gold;
        public int Exp;

        /// <summary>
        /// The six ratio fields are stored as given; nothing here checks their sign or that they
        /// add up to any total.
        /// </summary>
        public int NoRewardRatio;
        public int GoldRatio;
        public int ExpRatio;
        public int SelfCardRatio;
        public int RandomCardRatio;
        public int LegendCardRatio;

        public DuelDropRewardData(string RewardKey, CardRarity CardRarity, int PerDuel
                , int Gold, int Exp
                , int NoRewardRatio, int GoldRatio, int ExpRatio
                , int SelfCardRatio, int RandomCardRatio, int LegendCardRatio)
        {
            this.RewardKey = RewardKey;
            this.CardRarity = CardRarity;
            this.PerDuel = PerDuel;
            this.Gold = Gold;
            this.Exp = Exp;
            this.NoRewardRatio = NoRewardRatio;
            this.GoldRatio = GoldRatio;
            this.ExpRatio = ExpRatio;
            this.SelfCardRatio = SelfCardRatio;
            this.RandomCardRatio = RandomCardRatio;
            this.LegendCardRatio = LegendCardRatio;
        }
    }
}
