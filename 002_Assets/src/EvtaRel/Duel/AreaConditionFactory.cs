/*
 * Builds area conditions from a trigger's string parameters and returns the execution lists that
 * apply them or lift them. Create chooses the condition class from the "Condition" parameter and
 * returns null for an unrecognised name. CreateSetConditionExecution registers the condition
 * first, then adds the condition's add-time executions and an area refresh.
 * CreateRemoveAreaConditionByConditionId puts the condition's own removal executions ahead of its
 * removal from the battlefield. Callers run each returned list in order.
 */
using System.Collections.Generic;
using System.Linq;
using EvtaRel.Data;
using EvtaRel.Duel.Execution;

namespace EvtaRel.Duel {
    /// <summary>
    /// 트리거 인자 "Condition" 의 이름으로 영역 상태(AreaCondition)를 만들고, 걸고, 푼다.
    /// </summary>
    public static class AreaConditionFactory {
        public static AreaCondition Create(Duel duel, int sourceId, int conditionId, TargetInfo targetInfo, Dictionary<string, string> parameters) {
            int? duration = null;
            if (parameters.ContainsKey(ParamType.Duration.ToString())) {
                // A Duration of "0" is treated the same as no Duration, so the condition gets no
                // turn limit. int.Parse throws on text that is not a number.
                duration = int.Parse(parameters[ParamType.Duration.ToString()]);
                if (duration.Value == 0) duration = null;
            }
            // When targetInfo carries no character id, the source itself becomes the main target.
            var mainTargetId = targetInfo.CharacterId ?? sourceId;
            // The Condition parameter must be present, because indexing a missing key throws
            // KeyNotFoundException.
            switch (parameters[ParamType.Condition.ToString()]) {
                case "NeighborAttackEnhance":
                    // Both enhance cases ignore the parsed duration and need an AttackEnhance
                    // parameter.
                    return new NeighborAttackEnhance(sourceId, conditionId, mainTargetId, int.Parse(parameters[ParamType.AttackEnhance.ToString()]));
                case "NotNeighborAttackEnhance":
                    return new NotNeighborAttackEnhance(sourceId, conditionId, mainTargetId, int.Parse(parameters[ParamType.AttackEnhance.ToString()]));
                case "IronManBlackGold": {
                    // This area is centred on a slot, so a target with no slot yields null instead
                    // of a condition.
                    if (targetInfo.SlotEnum.HasValue == false) {
                        return null;
                    }
                    var area = duel.Battlefield.GetSurroundSlots(targetInfo.SlotEnum.Value).Select(slot => slot.SlotEnum).ToList();
                    // The area is the surrounding slots plus the target slot itself.
                    area.Add(targetInfo.SlotEnum.Value);
                    return new IronManBlackGoldAreaCondition(sourceId, conditionId, area, duration);
                }
            }
            return null;
        }

        public static List<IExecution> CreateSetConditionExecution(Duel duel, AreaCondition condition) {
            var executions = new List<IExecution>();
            executions.Add(new SetAreaCondition(condition));
            executions.AddRange(condition.ProcessAddCondition(duel));
            executions.AddRange(condition.UpdateAreaCondition(duel));
            return executions;
        }

        public static List<IExecution> CreateRemoveAreaConditionByConditionId(Duel duel, int conditionId) {
            var executions = new List<IExecution>();
            // An unknown conditionId finds nothing and returns an empty list.
            var condition = duel.Battlefield.FindAreaConditionByConditionId(conditionId);
            if (condition != null) {
                executions.AddRange(condition.ProcessRemoveCondition(duel));
                executions.Add(new RemoveAreaCondition(conditionId));
            }
            return executions;
        }
    }
}
