using EvtaRel;

namespace ClientMV.Protocol
{
    /// <summary>
    /// Per-rarity settings for card conversion and extra particles. All fields are public and
    /// mutable. The constructor copies its arguments in without checking ranges, so a zero or
    /// negative count is kept.
    /// </summary>
    public class CardRarityData
    {
        public CardRarity Name;                         //카드 등급

        public MoneyType ParticleName;                  //카드 전환 필요 입자 타입 명
        public int ParticleExchange;                    //카드 전환 필요 입자 개수

        public int RatioOfExtraToParticle;              //카드 추가획득 입자비율
        public int MaxLevelExtraParticleExchange;       //카드 최대 레벨 추가획득

        public int CardPoint;

        //Constructor
        public CardRarityData(CardRarity Name
            , MoneyType ParticleName, int ParticleExchange
            , int RatioOfExtraToParticle
            , int MaxLevelExtraParticleExchange
            , int CardPoint)
        {
            this.Name = Name;

            this.ParticleName = ParticleName;
            this.ParticleExchange = ParticleExchange;

            this.RatioOfExtraToParticle = RatioOfExtraToParticle;
            this.MaxLevelExtraParticleExchange = MaxLevelExtraParticleExchange;

            this.CardPoint = CardPoint;
        }
    }
}
