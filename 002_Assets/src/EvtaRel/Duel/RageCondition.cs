/*
 * Rage raises a character's attack by a fixed step when it is added and again at each turn-begin
 * phase, and both paths share one routine. The routine adds the step to the current attack. Once
 * the sum reaches the character's base attack, the routine fires the remove trigger and removes
 * the character, with the source card's owner as the acting side. Otherwise it fires the add
 * trigger and sets the new attack.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;

namespace EvtaRel.Duel
{
    public class RageCondition : AttackEnhanceCondition
    {
        readonly int     attackEnhance;   //攻撃力増強

        public RageCondition(int sourceCardId, int conditionId, int attackEnhance)
            : base(sourceCardId, conditionId, null, 0, false)
        {
            this.attackEnhance = attackEnhance;
        }

        //条件付与処理
        public override List<IExecution> ProcessAddCondition(Duel duel, int id)
        {
            return ProcessRage(duel, id);
        }

        //ターン開始フェイズ開始時処理
        public override List<IExecution>ProcessEndTurnBeginPhase(Duel duel, int id)
        {
            return ProcessRage(duel, id);
        }

        //激怒処理
        List<IExecution> ProcessRage(Duel duel, int id)
        {
            Slot slot = duel.Battlefield.FindSlot(id);
            CardDesc cardDesc = duel.FindCardDesc(this.SourceCardId);
            Character target  = slot.GetCharacter();
            List<IExecution> executions = new List<IExecution>();

            // Example: with base 5, current 2 and step 2, the sum is 4, which is below base, so
            // attack becomes 4. At the next turn-begin, 4+2=6 is at least 5, so the character is
            // removed.
            int attack = target.GetAttack() + this.attackEnhance;
            if (attack >= target.BaseAttack)
            {
                executions.Add(ConditionFactory.CreateConditionTriggerExecution(
                    duel, this.SourceCardId, this.ConditionId, id, ConditionStatus.Remove));
                executions.AddRange(DuelCalculator.CreateRemoveCharacterExecutions(duel, target, cardDesc.Owner, AttackedType.None));
            }
            else
            {
                executions.Add(ConditionFactory.CreateConditionTriggerExecution(
                    duel, this.SourceCardId, this.ConditionId, id, ConditionStatus.Add));
                executions.Add(new SetCharacterAtk(id, attack, null));
            }

            return executions;
        }

        //クローン作成
        public override object Clone()
        {
            RageCondition condition = new RageCondition(SourceCardId, ConditionId, attackEnhance);
            // ElapsedTurn is not a constructor argument, so it is copied separately to keep the
            // clone's turn count.
            condition.ElapsedTurn = ElapsedTurn;
            return condition;
        }
    }
}
