/*
 * Area condition tied to a source character that reacts when another character enters a slot next
 * to the source's slot. If that slot belongs to a player other than the source character's
 * controller, the entering character's trigger is removed; if it belongs to the same player, its
 * HP is enhanced by hpEnhance. Each branch first queues an Activate trigger tagged with a Type
 * parameter, then the effect executions. Removal logs a Remove trigger on the source and drops
 * every area condition that shares this condition id.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace EvtaRel.Duel
{
    public class MantisAreaCondition : AreaCondition
    {
        private readonly int hpEnhance;

        public MantisAreaCondition(
            int sourceId,
            int conditionId,
            int hpEnhance
        ) : base(
            sourceId,
            conditionId,
            new List<SlotEnum>() )
        {
            this.hpEnhance = hpEnhance;
        }

        public override List<IExecution> ProcessAfterCharacterEnter(Duel duel, int targetId)
        {
            var executions = new List<IExecution>();
            var sourceSlot = duel.Battlefield.FindSlot(SourceId);
            var targetSlot = duel.Battlefield.FindSlot(targetId);

            // When either slot lookup yields null, no effect is produced and the returned list
            // stays empty.
            if (sourceSlot != null && targetSlot != null && duel.Battlefield.IsNeighborSlot(sourceSlot, targetSlot))
            {
                executions.AddRange(MantisAction(duel, targetSlot));
            }

            return executions;
        }

        private List<IExecution> MantisAction(Duel duel, Slot target)
        {
            var sourceSlot = duel.Battlefield.FindCharacter(SourceId).Controller;
            var targetSlotPlayer = target.PlayerNo;
            // Compares the source character's controller with the player owning the target slot:
            // the opposing side loses its trigger, and the same side gets the HP boost.
            if (sourceSlot != targetSlotPlayer)
            {
                return MantisRemoveTrigger(duel, target);
            }

            return MantisEnhanceHp(duel, target);
        }

        private List<IExecution> MantisEnhanceHp(Duel duel, Slot target)
        {
            var executions = new List<IExecution>();
            var battleCharacter = target.GetCharacter();

            // Condition ログ
            var triggerExecution = ConditionFactory.CreateConditionTriggerExecution(
                duel, SourceId, ConditionId, battleCharacter.CardId, ConditionStatus.Activate);
            triggerExecution = new ConditionTriggerExecution(
                triggerExecution,
                new Dictionary<string, string> {{"Type", Data.ActionType.EnhanceHp.ToString()}});
            // The log execution is added before the enhance executions, so in the returned order
            // the activation comes before its effect.
            executions.Add(triggerExecution);

            // enhance
            executions.AddRange(DuelCalculator.CreateHpEnhanceExecutions(
                duel, battleCharacter.CardId, hpEnhance, true));

            return executions;
        }

        private List<IExecution> MantisRemoveTrigger(Duel duel, Slot target)
        {
            var executions = new List<IExecution>();

            var targetInfo = new TargetInfo(target);
            var targetList = new List<TargetInfo> {targetInfo};

            // Condition ログ
            var triggerExecution = ConditionFactory.CreateConditionTriggerExecution(
                duel, SourceId, ConditionId, targetInfo.CharacterId.Value, ConditionStatus.Activate);
            triggerExecution = new ConditionTriggerExecution(
                triggerExecution,
                new Dictionary<string, string> {{"Type", Data.ActionType.RemoveCharacterTrigger.ToString()}});
            executions.Add(triggerExecution);

            // Remove Character Trigger
            executions.AddRange(TriggerAction.RemoveCharacterTrigger(duel, SourceId, targetList));
            return executions;
        }

        public override List<IExecution> ProcessRemoveTriggerCondition(Duel duel)
        {
            var executions = new List<IExecution>
            {
                ConditionFactory.CreateConditionTriggerExecution(
                    duel, SourceId, ConditionId, SourceId, ConditionStatus.Remove)
            };
            // Removal goes by condition id, so every area condition instance carrying this id is
            // removed, not only this one.
            executions.AddRange(AreaConditionFactory.CreateRemoveAreaConditionByConditionId(duel, ConditionId));
            return executions;
        }

        public override object Clone()
        {
            return new MantisAreaCondition(SourceId, ConditionId, hpEnhance);
        }
    }
}
