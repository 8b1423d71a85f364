/*
 * Objective met once the player's HP is at or below Required; HP is read fresh from the duel on
 * each update, and the target is fixed.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Objective
{
    public class LeaderHpRemained : LessObjectiveBase
    {
        public LeaderHpRemained(PlayerNo playerNo, string progressFormat, int required) : base(progressFormat, required)
        {
            PlayerNo = playerNo;
        }

        public PlayerNo PlayerNo { get; private set; }

        public override int CalcCurrentValue(Duel duel)
        {
            return duel.GetPlayer(PlayerNo).HP;
        }

        public override int CalcRequiredValue(Duel duel)
        {
            return Required;
        }
    }
}
