/*
 * A condition that gives control of a character to another player. Adding it emits a
 * SetCharacterController to Controller. Removing it looks up the card and, when the card's
 * controller differs from its owner, emits one that returns control to the owner. Clone copies the
 * settings and both turn counters.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;

namespace EvtaRel.Duel {
    /// <summary>
    /// 캐릭터를 Controller 가 조종하게 하는 상태 (SwapController). 풀리면 카드 주인에게 돌아간다.
    /// </summary>
    public class ControlCondition : Condition {
        [JsonConstructor]
        public ControlCondition(int sourceCardId, int conditionId, int? duration, PlayerNo controller)
            : base(sourceCardId, conditionId, duration) {
            Controller = controller;
        }

        [JsonProperty]
        public readonly PlayerNo Controller;

        public override List<IExecution> ProcessAddCondition(Duel duel, int id) {
            return new List<IExecution> { new SetCharacterController(id, Controller) };
        }

        public override List<IExecution> ProcessRemoveCondition(Duel duel, int id) {
            var cardDesc = duel.FindCardDesc(id);
            // A missing card, or one already controlled by its owner, yields no executions, so no
            // redundant controller change is emitted.
            if (cardDesc == null || cardDesc.Controller == cardDesc.Owner) {
                return new List<IExecution>();
            }
            // Control returns to the owner, not to whoever controlled the card before this
            // condition was added.
            return new List<IExecution> { new SetCharacterController(id, cardDesc.Owner) };
        }

        public override object Clone() {
            var condition = new ControlCondition(SourceCardId, ConditionId, Duration, Controller);
            condition.ElapsedTurn = ElapsedTurn;
            condition.ProcessTurn = ProcessTurn;
            return condition;
        }
    }
}
