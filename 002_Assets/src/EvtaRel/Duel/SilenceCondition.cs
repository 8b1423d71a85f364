/*
 * Two conditions that lock a character's actions through character flags. SilenceCondition sets
 * CanNotTrigger on add and clears it on remove, announcing each change with a trigger execution.
 * YmirLeaderSkillCondition does the same for CanNotTrigger, CanNotMove and CanNotMatch, has a
 * duration, and removes itself when its holder is matched. The recover hooks of both only
 * re-announce the condition with Add status and set no flags.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Melvezo;

namespace EvtaRel.Duel
{
    public class SilenceCondition : Condition
    {
        public SilenceCondition(int sourceCardId, int conditionId)
            : base(sourceCardId, conditionId)
        {
        }

        public override List<IExecution> ProcessAddCondition(Duel duel, int id)
        {
            var executions = new List<IExecution>();
            // The Add trigger comes before the flag change in the list, and on removal the Remove
            // trigger likewise comes before the flag is cleared.
            executions.Add(ConditionFactory.CreateConditionTriggerExecution(duel, SourceCardId, ConditionId, id, ConditionStatus.Add));
            executions.Add(new SetCharacterFlag(id, CharacterFlag.CanNotTrigger, true));
            return executions;
        }


        public override List<IExecution> ProcessRemoveCondition(Duel duel, int id)
        {
            var executions = new List<IExecution>();
            executions.Add(ConditionFactory.CreateConditionTriggerExecution(duel, SourceCardId, ConditionId, id, ConditionStatus.Remove));
            executions.Add(new SetCharacterFlag(id, CharacterFlag.CanNotTrigger, false));
            return executions;
        }

        public override List<IExecution> ProcessRecoverCondition(Duel duel, int id)
        {
            var executions = new List<IExecution>();
            executions.Add(ConditionFactory.CreateConditionTriggerExecution(duel, SourceCardId, ConditionId, id, ConditionStatus.Add));
            return executions;
        }

        /// <summary>
        /// Any remove-trigger call on this holder removes the condition through the factory, with
        /// no comparison of the id to the source card.
        /// </summary>
        public override List<IExecution> ProcessRemoveTriggerCondition(Duel duel, int id)
        {
            var executions = new List<IExecution>();
            executions.AddRange(ConditionFactory.CreateRemoveConditionExecution(duel, id, this));
            return executions;
        }

        public override object Clone()
        {
            return new SilenceCondition(SourceCardId, ConditionId);
        }

    }


    public class YmirLeaderSkillCondition : Condition
    {
        public YmirLeaderSkillCondition(int sourceCardId, int conditionId, int? duration)
            : base(sourceCardId, conditionId, duration)
        {
        }

        public override List<IExecution> ProcessAddCondition(Duel duel, int id)
        {
            var executions = new List<IExecution>();
            executions.Add(ConditionFactory.CreateConditionTriggerExecution(duel, SourceCardId, ConditionId, id, ConditionStatus.Add));
            executions.Add(new SetCharacterFlag(id, CharacterFlag.CanNotTrigger, true));
            executions.Add(new SetCharacterFlag(id, CharacterFlag.CanNotMove, true));
            executions.Add(new SetCharacterFlag(id, CharacterFlag.CanNotMatch, true));
            return executions;
        }

        /// <summary>
        /// Being matched ends the condition: the factory builds the executions that remove this
        /// instance from holder id.
        /// </summary>
        public override List<IExecution> ProcessMatched(Duel duel, int id)
        {
            var executions = new List<IExecution>();            
            executions.AddRange(ConditionFactory.CreateRemoveConditionExecution(duel, id, this));
            return executions;
        }

        /// <summary>
        /// Clears exactly the three flags that ProcessAddCondition set.
        /// </summary>
        public override List<IExecution> ProcessRemoveCondition(Duel duel, int id)
        {
            var executions = new List<IExecution>();
            executions.Add(ConditionFactory.CreateConditionTriggerExecution(duel, SourceCardId, ConditionId, id, ConditionStatus.Remove));
            executions.Add(new SetCharacterFlag(id, CharacterFlag.CanNotTrigger, false));
            executions.Add(new SetCharacterFlag(id, CharacterFlag.CanNotMove, false));
            executions.Add(new SetCharacterFlag(id, CharacterFlag.CanNotMatch, false));
            return executions;
        }

        /// <summary>
        /// Recover re-sends the Add trigger but does not set the three flags again.
        /// </summary>
        public override List<IExecution> ProcessRecoverCondition(Duel duel, int id)
        {
            var executions = new List<IExecution>();
            executions.Add(ConditionFactory.CreateConditionTriggerExecution(duel, SourceCardId, ConditionId, id, ConditionStatus.Add));
            return executions;
        }

        public override object Clone()
        {
            // ElapsedTurn is copied along with Duration, so the clone keeps the original's elapsed
            // turn count.
            var condition = new YmirLeaderSkillCondition(SourceCardId, ConditionId, Duration);
            condition.ElapsedTurn = ElapsedTurn;
            return condition;
        }
    }
}
