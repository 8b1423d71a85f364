/*
 * Objective met while the number of character slots returned for the player is at or below
 * Required; the target is fixed, so CalcRequiredValue just returns it.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Objective
{
    class FieldCharacterLessCount : LessObjectiveBase
    {
        public FieldCharacterLessCount(PlayerNo playerNo, string progressFormat, int required) : base(progressFormat, required)
        {
            PlayerNo = playerNo;
        }

        [JsonProperty]
        public PlayerNo PlayerNo { get; private set; }

        public override int CalcCurrentValue(Duel duel)
        {
            return duel.Battlefield.GetCharacterSlots(PlayerNo).Count;
        }

        public override int CalcRequiredValue(Duel duel)
        {
            return Required;
        }
    }
}
