/*
 * Condition that marks a character with the CanNotAbsorbResource flag while it is in effect. The
 * flag is set when the character enters a slot and cleared when the condition is removed. Each
 * hook returns execution objects instead of changing the character directly, and cloning keeps
 * only the source card id and condition id.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using JetBrains.Annotations;
using Newtonsoft.Json;


namespace EvtaRel.Duel
{
    public class CanNotAbsorbResource : Condition
    {
        public CanNotAbsorbResource(int sourceCardId, int conditionId) : base(sourceCardId, conditionId)
        {
        }

        public override List<IExecution> ProcessJustSlotEntered(Duel duel, int id)
        {
            var executions = new List<IExecution>();

            var character = duel.Battlefield.FindCharacter(id);

            // When the flag is already set, no execution is added, so entering again does not
            // queue a redundant flag write.
            if (!character.HasFlag(CharacterFlag.CanNotAbsorbResource))
            {
                executions.Add(new SetCharacterFlag(id, CharacterFlag.CanNotAbsorbResource, true));
            }

            return executions;
        }

        public override List<IExecution> ProcessRemoveTriggerCondition(Duel duel, int id)
        {
            var executions = new List<IExecution>();
            executions.AddRange(ConditionFactory.CreateRemoveConditionExecution(duel, id, this));
            return executions;
        }

        public override List<IExecution> ProcessRemoveCondition(Duel duel, int id)
        {
            return new List<IExecution>()
            {
                new SetCharacterFlag(id, CharacterFlag.CanNotAbsorbResource, false),
            };
        }

        public override object Clone()
        {
            return new CanNotAbsorbResource(SourceCardId, ConditionId);
        }
    }
}
