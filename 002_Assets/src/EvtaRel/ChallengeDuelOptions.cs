/*
 * Holds five challenge-duel values, one float and four ints, all set together by the constructor.
 */
namespace EvtaRel
{
    public class ChallengeDuelOptions
    {
        public ChallengeDuelOptions(
            float myLeaderHpRatio,
            int opponentResourceBonus,
            int opponentAtkHpBonus,
            int opponentCardUpgradeCount,
            int opponentCardUpgradeAmount
        ) {
            MyLeaderHpRatio = myLeaderHpRatio;
            OpponentResourceBonus = opponentResourceBonus;
            OpponentATKHPBonus = opponentAtkHpBonus;
            OpponentCardUpgradeCount = opponentCardUpgradeCount;
            OpponentCardUpgradeAmount = opponentCardUpgradeAmount;
        }

        /// <summary>
        /// The setters are internal, so code outside this assembly can read the values but can only
        /// set them through the constructor.
        /// </summary>
        public float MyLeaderHpRatio { get; internal set; }
        public int OpponentResourceBonus { get; internal set; }
        public int OpponentATKHPBonus { get; internal set; }
        public int OpponentCardUpgradeCount { get; internal set; }
        public int OpponentCardUpgradeAmount { get; internal set; }
    }
}
