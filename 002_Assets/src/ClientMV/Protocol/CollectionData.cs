using EvtaRel;
using System.Collections.Generic;

namespace ClientMV.Protocol
{
    /// <summary>
    /// Holds a collection's lifetime and periodic rewards. period is int? and may be null. The
    /// constructor passes it through unchanged.
    /// </summary>
    public class ProgressRewardData
    {
        //컬렉션 개체수 합
        public int max;

        //컬렉션 평생 보상
        public string maxReward;

        //컬렉션 개체 주기
        public int? period;

        //컬렉션 주기 보상
        public string periodicReward;

        //Constructor
        public ProgressRewardData(int max, string maxReward
            , int? period, string periodicReward)
        {
            this.max = max;
            this.maxReward = maxReward;

            this.period = period;
            this.periodicReward = periodicReward;
        }
    }

    public class CollectionData
    {
        public string Name;

        //컬렉션에 들어가기 위해 필요한 카드들, 컬렉션 컨디션
        public List<EvtaRel.CardName> CardNameList;

        public ProgressRewardData Rewards;	//컬렉션 진행보상 정보

        /// <summary>
        /// CardNameList is kept by reference, so later changes to the caller's list also show up
        /// here.
        /// </summary>
        public CollectionData(string Name, List<EvtaRel.CardName> CardNameList, ProgressRewardData Rewards)
        {
            this.Name = Name;
            this.CardNameList = CardNameList;
            this.Rewards = Rewards;
        }
    }
}
