/*
 * Describes one skip between two stages by their string ids, with the money type and amount it
 * costs; the constructor stores the four values unchanged and checks none of them.
 */
using EvtaRel;
using DrasaBex;

namespace ClientMV.Protocol
{
    public class InfinitySkipData
    {
        public string StageIdFrom;
        public string StageIdTo;
        public MoneyType CostName;
        public int CostCount;

        //Constructor
        public InfinitySkipData(string StageIdFrom, string StageIdTo, MoneyType CostName, int CostCount)
        {
            this.StageIdFrom = StageIdFrom;
            this.StageIdTo = StageIdTo;
            this.CostName = CostName;
            this.CostCount = CostCount;
        }
    }
}
