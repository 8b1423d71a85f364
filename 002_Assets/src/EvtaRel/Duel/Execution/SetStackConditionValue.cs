/*
 * Updates two per-character condition values. A stack condition's count is overwritten, and a
 * recruit-mark condition loses the first id in its recruit list, flagging itself processed once
 * that list is empty.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    public class SetStackConditionValue : ExecutionBase
    {
        [JsonProperty]
        private readonly int sourceId;
        [JsonProperty]
        private readonly int conditionId;
        [JsonProperty]
        private readonly int value;

        [JsonConstructor]
        public SetStackConditionValue(int sourceId, int conditionId, int value)
        {
            this.sourceId = sourceId;
            this.conditionId = conditionId;
            this.value = value;
        }

        #region Implementation of IExecution
        public override void Execute(Duel duel)
        {
            var character = duel.Battlefield.FindCharacter(this.sourceId);
            if (character == null)
                return;

            var condition = character.FindConditionById(this.conditionId);
            if (condition is StackCondition stackCondition)
            {
                // This is an assignment, not an addition: value 3 leaves StackCount at 3 whatever
                // it held before.
                stackCondition.StackCount = this.value;
            }
        }
        #endregion
    }

    public class RemoveRecruitMarkConditionValue : ExecutionBase
    {
        [JsonProperty]
        private readonly int sourceId;
        [JsonProperty]
        private readonly int conditionId;

        [JsonConstructor]
        public RemoveRecruitMarkConditionValue(int sourceId, int conditionId)
        {
            this.sourceId = sourceId;
            this.conditionId = conditionId;
        }

        #region Implementation of IExecution
        public override void Execute(Duel duel)
        {
            var character = duel.Battlefield.FindCharacter(sourceId);
            // Any condition that is not a RecruitMarkCondition, including a missing one, ends
            // Execute with nothing changed.
            if (!(character.FindConditionById(conditionId) is RecruitMarkCondition condition))
                return;

            // Ids leave from the front; with list [5, 9], one execution leaves [9] and a second
            // leaves an empty list.
            if (condition.RecruitCharacterIdList.Count > 0)
                condition.RecruitCharacterIdList.RemoveAt(0);

            // This check runs after the removal, so the execution that empties the list also sets
            // AbilityProcessed; a list that was already empty sets it too.
            if (condition.RecruitCharacterIdList.Count == 0)
                condition.AbilityProcessed = true;
        }
        #endregion
    }
}
