/*
 * Maintains the processed-id list of a character's UseEventCardCondition: one execution appends an
 * action card id, and the other clears the list. Both find the character by card id and the
 * condition by condition id, then cast it with 'as'.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    public class AddUseEventCardConditionValue : ExecutionBase
    {
        [JsonProperty]
        private readonly int conditionId;
        [JsonProperty]
        private readonly int cardId;
        [JsonProperty]
        private readonly int actionCardId;

        [JsonConstructor]
        public AddUseEventCardConditionValue(int conditionId, int cardId, int actionCardId)
        {
            this.conditionId = conditionId;
            this.cardId = cardId;
            this.actionCardId = actionCardId;
        }

        #region Implementation of IExecution
        public override void Execute(Duel duel)
        {
            var battlefield = duel.Battlefield;
            var character = battlefield.FindCharacter(this.cardId);
            // Precondition: the card must be on the battlefield and conditionId must name a
            // UseEventCardCondition on it, since the 'as' result is used directly.
            var condition = character.FindConditionById(this.conditionId) as UseEventCardCondition;
            condition.ProcessedIdList.Add(this.actionCardId);
        }
        #endregion
    }

    public class ResetEventCardConditionValue : ExecutionBase
    {
        [JsonProperty]
        private readonly int conditionId;
        [JsonProperty]
        private readonly int cardId;

        [JsonConstructor]
        public ResetEventCardConditionValue(int conditionId, int cardId)
        {
            this.conditionId = conditionId;
            this.cardId = cardId;
        }

        #region Implementation of IExecution
        public override void Execute(Duel duel)
        {
            var battlefield = duel.Battlefield;
            var character = battlefield.FindCharacter(this.cardId);

            var condition = character.FindConditionById(this.conditionId) as UseEventCardCondition;
            // Clear empties the list in place, so the same condition object stays attached and
            // later appends start from an empty list.
            condition.ProcessedIdList.Clear();
        }
        #endregion
    }
}
