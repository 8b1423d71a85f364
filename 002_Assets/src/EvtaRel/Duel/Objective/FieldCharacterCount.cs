/*
 * Objective met once the number of slots GetCharacterSlots returns for the player reaches
 * Required; the count is read fresh from the battlefield on each update.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Objective
{
    class FieldCharacterCount : GreaterObjectiveBase
    {
        /// <summary>
        /// Parameterless form for later setup through SetBase, which fills in PlayerNo and the base
        /// counters.
        /// </summary>
        public FieldCharacterCount()
        {
        }

        public FieldCharacterCount(PlayerNo playerNo, string progressFormat, int required) : base(progressFormat, required)
        {
            PlayerNo = playerNo;
        }

        [JsonProperty]
        public PlayerNo PlayerNo { get; private set; }

        public override void SetBase(PlayerNo playerNo, string progressFormat, int requiredValue, int requiredTurn, bool needUpdateRequired_ = false)
        {
            // The needUpdateRequired argument is replaced with false; the base then resets Current
            // to 0 and Required to requiredValue.
            base.SetBase(playerNo, progressFormat, requiredValue, requiredTurn, false);
            PlayerNo = playerNo;
        }

        public override int CalcCurrentValue(Duel duel)
        {
            return duel.Battlefield.GetCharacterSlots(PlayerNo).Count;
        }
    }
}
