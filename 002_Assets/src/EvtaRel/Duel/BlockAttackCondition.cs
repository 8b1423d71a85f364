/*
 * Lets a card block an incoming attack with some probability. The caller passes the attack details
 * to ProcessBlockAttack, which filters by attack type and by which player attacked, then rolls
 * against probability. On success it reports isBlocked and emits an Activate trigger on the
 * attacked card. The condition is removed only when the remove-trigger call names its own source
 * card.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Melvezo;

namespace EvtaRel.Duel {
    /// <summary>
    /// 공격을 받을 경우, 일정 확률로 해당 공격을 막는다.
    /// </summary>
    public class BlockAttackCondition : Condition {
        private readonly AttackedType blockAttackedType;
        private readonly string blockSide;
        private readonly int probability;

        public BlockAttackCondition(int sourceCardId, int conditionId, AttackedType blockAttackedType, string blockSide, int probability)
            : base(sourceCardId, conditionId) {
            this.blockAttackedType = blockAttackedType;
            this.blockSide = blockSide;
            this.probability = probability;
        }

        /// <summary>
        /// 공격 당했을 때 성공하면 스킬 발동
        /// </summary>
        public List<IExecution> ProcessBlockAttack(Duel duel, int attackerId, int targetId, AttackedType attackedType, out bool isBlocked) {
            var executions = new List<IExecution>();
            // isBlocked is set before any early return, so every path leaves it false unless the
            // roll succeeds.
            isBlocked = false;
            if (attackedType != blockAttackedType) {
                return executions;
            }

            bool matchedSide = false;
            if (blockSide == "Both") {
                matchedSide = true;
            } else {
                PlayerNo mine = duel.GetController(SourceCardId);
                PlayerNo attacker = duel.GetController(attackerId);
                // With "My", only attacks from the source card's own controller match; any value
                // other than "My" or "Both" matches attacks from the opposing player.
                PlayerNo targetSide = blockSide == "My" ? mine : mine.GetOppositePlayerNo();
                if (targetSide == attacker) {
                    matchedSide = true;
                }
            }

            if (!matchedSide) {
                return executions;
            }

            // The roll happens only once both type and side match; a failed roll returns an empty
            // list.
            isBlocked = DuelCalculator.CalculateRandomByProbability(probability);
            if (isBlocked) {                
                executions.Add(ConditionFactory.CreateConditionTriggerExecution(duel, SourceCardId, ConditionId, targetId, ConditionStatus.Activate));
            }

            return executions;
        }

        public override List<IExecution> ProcessRemoveTriggerCondition(Duel duel, int id)
        {
            var executions = new List<IExecution>();
            if (id == SourceCardId)
            {
                executions.AddRange(ConditionFactory.CreateRemoveConditionExecution(duel, id, this));
            }
            return executions;
        }

        public override object Clone() {
            return new BlockAttackCondition(SourceCardId, ConditionId, blockAttackedType, blockSide, probability);
        }
    }
}
