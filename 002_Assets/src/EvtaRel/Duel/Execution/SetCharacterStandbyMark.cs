/*
 * Turns the standby status of one StandbyCondition on a battlefield character on or off, picking
 * the condition by its id.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    public class SetCharacterStandbyMark : ExecutionBase
    {
        [JsonProperty] public readonly int CardId;
        [JsonProperty] public readonly int ConditionId;
        [JsonProperty] public readonly bool IsSet;
        /// <summary>
        /// When true, Execute returns at once and leaves state untouched; it defaults to false.
        /// </summary>
        [JsonProperty] public readonly bool OnlyPresentation;

        [JsonConstructor]
        public SetCharacterStandbyMark(int cardId, int conditionId, bool isSet, bool onlyPresentation = false)
        {
            this.CardId = cardId;
            this.ConditionId = conditionId;
            this.IsSet = isSet;
            this.OnlyPresentation = onlyPresentation;
        }

        #region Implementation of IExecution
        public override void Execute(Duel duel)
        {
            // This is checked before any lookup, so a presentation-only instance does not need the
            // character to be on the battlefield.
            if (OnlyPresentation)
                return;
            Character character = duel.Battlefield.FindCharacter(this.CardId);
            if (character == null)
                return;
            Condition condition = character.FindConditionById(this.ConditionId);
            // A condition of any other type, or a null from a missing id, fails this pattern match
            // and nothing is changed.
            if (condition is StandbyCondition standbyCondition)
            {
                standbyCondition.StandbyStatus = this.IsSet;
            }
        }
        #endregion
    }
}
