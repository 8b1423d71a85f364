/*
 * Writes computed values into three kinds of mark condition. These are the damage list of a
 * battle-line taunt condition on a character, the change value of an enhance-mark condition on a
 * character, and the target queue of an enhance-mark area condition. Each execution finds its
 * condition by id and writes only when the found condition has the expected type.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    public class SetBattleLineTauntDamageValue : ExecutionBase
    {
        [JsonProperty]
        private readonly int conditionId;
        [JsonProperty]
        private readonly int cardId;
        /// <summary>
        /// This list reference is handed to the condition as it stands and replaces the condition's
        /// previous DamageList.
        /// </summary>
        [JsonProperty]
        private readonly List<KeyValuePair<int, int>> damageList;

        [JsonConstructor]
        public SetBattleLineTauntDamageValue(int conditionId, int cardId, List<KeyValuePair<int, int>> damageList)
        {
            this.conditionId = conditionId;
            this.cardId = cardId;
            this.damageList = damageList;
        }

        #region Implementation of IExecution
        public override void Execute(Duel duel)
        {
            var battlefield = duel.Battlefield;
            var character = battlefield.FindCharacter(this.cardId);
            // A condition of another type, or no condition with this id, ends Execute without
            // change.
            if ((character.FindConditionById(this.conditionId) is BattleLineTauntCondition condition) == false)
                return;

            condition.DamageList = this.damageList;
        }
        #endregion
    }

    public class SetEnhanceMarkConditionValue : ExecutionBase
    {
        [JsonProperty]
        private readonly int sourceId;
        [JsonProperty]
        private readonly int conditionId;
        /// <summary>
        /// This is nullable, so a null can be written into ChangeValue.
        /// </summary>
        [JsonProperty]
        private readonly int? changeValue;

        public SetEnhanceMarkConditionValue(int sourceId, int conditionId, int? changeValue)
        {
            this.sourceId = sourceId;
            this.conditionId = conditionId;
            this.changeValue = changeValue;
        }

        #region Implementation of IExecution

        public override void Execute(Duel duel)
        {
            var character = duel.Battlefield.FindCharacter(this.sourceId);
            // If the source character is missing from the battlefield, Execute ends with no
            // change.
            if (character == null)
                return;

            var condition = character.FindConditionById(this.conditionId);
            if (condition is EnhanceMarkCondition enhanceMarkCondition)
            {
                enhanceMarkCondition.ChangeValue = this.changeValue;
            }
        }

        #endregion
    }

    public class SetEnhanceMarkAreaConditionValue : ExecutionBase
    {
        [JsonProperty]
        private readonly int conditionId;
        [JsonProperty]
        private readonly int sourceId;
        [JsonProperty]
        private readonly int targetCardId;

        public SetEnhanceMarkAreaConditionValue(int conditionId, int sourceId, int targetCardId)
        {
            this.conditionId = conditionId;
            this.sourceId = sourceId;
            this.targetCardId = targetCardId;
        }

        #region Implementation of IExecution

        public override void Execute(Duel duel)
        {
            var battlefield = duel.Battlefield;
            var condition = battlefield.FindAreaConditionByConditionId(this.conditionId);
            // The area condition must also come from the expected source card; on a mismatch it is
            // left untouched.
            if (condition.SourceId != this.sourceId)
                return;

            if (condition is EnhanceMarkAreaCondition enhanceMarkAreaCondition)
            {
                // Enqueue appends, so target ids build up in arrival order; executions for cards 3
                // and then 8 put 3 ahead of 8.
                enhanceMarkAreaCondition.TargetIdList.Enqueue(this.targetCardId);
            }
        }

        #endregion
    }
}
