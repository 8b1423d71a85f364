/*
 * Blitz Challenge penalty values bound from JSON by field. The shape matches the advanced arena
 * penalty, except that the last field is MyActionCardCost.
 */
using Newtonsoft.Json;

namespace ClientMV.Data
{
    [JsonObject(MemberSerialization.Fields)]
    public class BlitzChallengePenaltyData
    {
        public readonly int MyLeaderHp;
        public readonly int OpponentResource;
        public readonly int OpponentATKHP;
        public readonly int OpponentCard;
        public readonly int OpponentCardUpgrade;
        public readonly int WinningStreakBonus;
        public readonly int MyActionCardCost;
    }
}
