/*
 * Poison status: adding it sets the holder's Poison flag, and the remove-trigger hook clears it,
 * each as one SetCharacterFlag execution. The duration is handed to the base class.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Melvezo;

namespace EvtaRel.Duel {
    // 상태이상 '중독'
    public class PoisonCondition : Condition {
        public PoisonCondition(int sourceCardId, int conditionId, int? duration)
            : base(sourceCardId, conditionId, duration) {
        }

        public override List<IExecution> ProcessAddCondition(Duel duel, int id) {
            var executions = new List<IExecution>();
            executions.Add(new SetCharacterFlag(id, CharacterFlag.Poison, true));
            return executions;
        }

        public override List<IExecution> ProcessRemoveTriggerCondition(Duel duel, int id) {
            var executions = new List<IExecution>();
            executions.Add(new SetCharacterFlag(id, CharacterFlag.Poison, false));
            return executions;
        }

        public override object Clone() {
            // This is a shallow memberwise copy, so every field, including base-class ones,
            // carries over without listing them.
            return (PoisonCondition)this.MemberwiseClone();
        }
    }
}
