/*
 * Player conditions that act after a character move and spend a use counter. The abstract base
 * offers a helper that schedules a raised AbilityCount. DamageAfterMoveCondition spends one use
 * per move to damage every character slot of the opposing player while uses remain. Counts change
 * only through SetPlayerConditionAbilityCount executions, which write an absolute value.
 */
using System.Collections.Generic;
using EvtaRel.Data;
using EvtaRel.Duel.Execution;
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace EvtaRel.Duel
{
    public abstract class LeaderAbilityAfterMoveCharacter : ProcessPlayerCondition
    {
        public abstract override List<IExecution> ProcessAfterMove(Duel duel, Player player);

        protected LeaderAbilityAfterMoveCharacter(int sourceId, int conditionId, int abilityCount) :
            base(sourceId, conditionId, abilityCount)
        {
        }

        /// <summary>
        /// Reads AbilityCount when the helper is called: with a count of 2 and the default step the
        /// execution sets 3. Two such executions built before either runs both set 3, not 4.
        /// </summary>
        public List<IExecution> UpdateFlagWhenCharacterMove(PlayerNo playerNo, int updateCount = 1)
        {
            return new List<IExecution>
            {
                new SetPlayerConditionAbilityCount(playerNo, ConditionId, AbilityCount + updateCount)
            };
        }
    }

    public class DamageAfterMoveCondition : LeaderAbilityAfterMoveCharacter
    {
        private readonly int damage;

        public DamageAfterMoveCondition(int sourceId, int conditionId, int damage, int abilityCount = 0) : base(
            sourceId, conditionId, abilityCount)
        {
            this.damage = damage;
        }

        public override List<IExecution> ProcessAfterMove(Duel duel, Player player)
        {
            var executions = new List<IExecution>();
            // NeedToProcess is false once AbilityCount reaches 0, so a used-up condition returns
            // an empty list.
            if (!NeedToProcess)
            {
                return executions;
            }

            // ダメージ
            executions.Add(new SetPlayerConditionAbilityCount(player.PlayerNo, ConditionId, AbilityCount - 1));
            var targets = TargetInfo.CreateTargetList(duel.Battlefield.GetCharacterSlots(player.PlayerNo.GetOppositePlayerNo()));
            var paramList = new Dictionary<string, string>
            {
                {ParamType.Damage.ToString(), damage.ToString()},
            };
            executions.AddRange(TriggerAction.Damage(duel, paramList, targets, SourceId));
            return executions;
        }

        public override object Clone()
        {
            return new DamageAfterMoveCondition(SourceId, ConditionId, damage, AbilityCount);
        }
    }
}
