/*
 * Objective met while this player's filled slot count is at or below the opposite player's,
 * because the target is recomputed from the opponent's filled slots on every update.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Objective
{
    public class MoreCharacter : LessObjectiveBase
    {
        public MoreCharacter(PlayerNo playerNo, string progressFormat, int required) : base(progressFormat, required, true)
        {
            PlayerNo = playerNo;
        }

        public PlayerNo PlayerNo { get; private set; }

        public override int CalcCurrentValue(Duel duel)
        {
            return duel.Battlefield.GetFilledSlots(PlayerNo).Count;
        }

        public override int CalcRequiredValue(Duel duel)
        {
            return duel.Battlefield.GetFilledSlots(PlayerNoExtMethod.GetOppositePlayerNo(PlayerNo)).Count; 
        }
    }
}
