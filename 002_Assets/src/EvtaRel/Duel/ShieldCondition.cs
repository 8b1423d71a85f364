/*
 * A shield that absorbs an attack. Adding it first removes any ShieldCondition the character
 * already has and then fires the add trigger. When the character is attacked, the damage is set to
 * zero and the shield removes itself. A shield with a duration is also removed at the turn-begin
 * phase of its owner's turn; without a duration it lasts until it takes a hit. Recovery fires the
 * add trigger again without the replacement step.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;

namespace EvtaRel.Duel
{
    public class ShieldCondition : Condition
    {
        /// <summary>
        /// Marked so that Json.NET deserializes through this constructor, where a null duration is
        /// allowed.
        /// </summary>
        [Newtonsoft.Json.JsonConstructor]
        public ShieldCondition(int sourceCardId, int conditionId, int? duration)
            : base(sourceCardId, conditionId, duration)
        {
        }

        /// <summary>
        /// A plain int argument resolves to this overload, which forwards the turn count as the
        /// duration.
        /// </summary>
        public ShieldCondition(int sourceCardId, int conditionId, int turn)
            : this(sourceCardId, conditionId, (int?)turn)
        {
        }

        //条件付与処理
        public override List<IExecution>ProcessAddCondition(Duel duel, int id)
        {
            List<IExecution>     executions         = new List<IExecution>();
            Character            character          = duel.Battlefield.FindCharacter(id);
            // The existing shield, if found, is removed before the new one's add trigger, so the
            // new shield replaces it rather than stacking with it.
            ShieldCondition shieldCondition = character.GetCondition<ShieldCondition>();
            if (shieldCondition != null)
            {
                executions.AddRange(ConditionFactory.CreateRemoveConditionExecution(
                    duel, id, shieldCondition));
            }
            executions.Add(ConditionFactory.CreateConditionTriggerExecution(
                duel, this.SourceCardId, this.ConditionId, id, ConditionStatus.Add));

            return executions;
        }

        //攻撃をされた時の処理
        public override List<IExecution>ProcessAttacked(Duel duel, int id, int? attackerId, AttackedType attackedType, ref int damage)
        {
            List<IExecution>     executions = new List<IExecution>();
            // Through the ref parameter the whole hit is cancelled, whatever its size, and the
            // shield is spent by being removed.
            damage = 0;
            executions.AddRange(ConditionFactory.CreateRemoveConditionExecution(duel, id, this));
            return executions;
        }

        //ターン開始フェイズ開始処理
        public override List<IExecution>ProcessEndTurnBeginPhase(Duel duel, int id)
        {
            List<IExecution> executions = new List<IExecution>();
            //期間指定なしの場合は何もしない
            if(Duration == null) return executions;

            // The card is looked up by the shielded character's id, not by the source card, so
            // removal follows that character's owner's turn. Any non-null duration qualifies, and
            // its value is not compared here.
            CardDesc cardDesc = duel.FindCardDesc(id);
            if (duel.TurnSide == cardDesc.Owner)
            {
                executions.AddRange(ConditionFactory.CreateRemoveConditionExecution(duel, id, this));
            }
            return executions;
        }

        //条件離脱処理
        public override List<IExecution>ProcessRemoveCondition(Duel duel, int id)
        {
            List<IExecution>     executions         = new List<IExecution>();
            executions.Add(ConditionFactory.CreateConditionTriggerExecution(
                duel, this.SourceCardId, this.ConditionId, id, ConditionStatus.Remove));
            return executions;
        }

        //条件回復処理
        public override List<IExecution>ProcessRecoverCondition(Duel duel, int id)
        {
            // Recovery fires only the add trigger and skips the existing-shield check that adding
            // performs.
            List<IExecution> executions = new List<IExecution>();
            executions.Add(ConditionFactory.CreateConditionTriggerExecution(
                duel, this.SourceCardId, this.ConditionId, id, ConditionStatus.Add));
            return executions;
        }

        //クローン作成
        public override object Clone()
        {
            // Duration is passed as int?, so this calls the JSON constructor, and ElapsedTurn is
            // set afterwards because no constructor takes it.
            ShieldCondition condition = new ShieldCondition(SourceCardId, ConditionId, Duration);
            condition.ElapsedTurn = ElapsedTurn;
            return condition;
        }
    }
}
