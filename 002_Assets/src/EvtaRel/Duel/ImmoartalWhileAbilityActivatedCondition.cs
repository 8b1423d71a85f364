/*
 * Keeps a character alive at 1 HP while AbilityActivated is true. When an incoming hit would bring
 * HP to 0 or below, ProcessAttacked lowers the damage passed by ref and emits a battle log entry
 * and an Activate trigger. When the flag is false, damage passes through unchanged.
 */
using EvtaRel.Duel.Execution;
using System.Collections.Generic;
using Melvezo;
using Newtonsoft.Json;

namespace EvtaRel.Duel {
    /// <summary>
    /// [즉사 내성(어떤 데미지를 받더라도 HP가 1 이하로 내려가지 않는다)] (1속성 이상에 의해 사용된 능력이 있을 경우 패시브 발동)
    /// </summary>
    public class ImmortalWhileAbilityActivatedCondition : Condition {[JsonConstructor]
        public ImmortalWhileAbilityActivatedCondition(int sourceCardId, int conditionId, bool abilityActivated) : base(sourceCardId, conditionId) {
            AbilityActivated = abilityActivated;
        }

        [JsonProperty]
        public bool AbilityActivated { get; set; }

        public override List<IExecution> ProcessAttacked(Duel duel, int id, int? attackerId, AttackedType attackedType, ref int damage)
        {
            var executions = new List<IExecution>();
            Character character = duel.Battlefield.FindCharacter(id);
            if (!AbilityActivated)
            {
                return executions;
            }

            int damagedHp = character.GetHp() - damage;
            if (damagedHp <= 0)
            {
                // For example, HP 5 and damage 8 give -3, so damage becomes 4 and leaves 1 HP. A
                // hit that leaves HP above 0 is untouched.
                damage = character.GetHp() - 1;
                executions.Add(new ShowTriggerBattleLogByIndex(character.Name, 0));
                executions.Add(ConditionFactory.CreateConditionTriggerExecution(duel, SourceCardId, ConditionId, id, ConditionStatus.Activate));
            }
            return executions;
        }

        public override object Clone()
        {
            return new ImmortalWhileAbilityActivatedCondition(SourceCardId, ConditionId, AbilityActivated);
        }

    }
}
