/*
 * A rule-like area condition: when a character leaves, its controller's leader takes damage equal
 * to the character's attack times Factor. ProcessCharacterLeave reads the character from its slot
 * by id, so it returns nothing if the character is already off the battlefield. Otherwise it
 * returns a trigger record and a SetLeaderHp, with the new HP floored at zero.
 */
using System;
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;

namespace EvtaRel.Duel {
    /// <summary>
    /// 스테이지 규칙(시스템 상태): 캐릭터가 전장을 떠나면 그 조종자의 리더가 떠난 캐릭터 공격력의 Factor 배만큼 데미지를 받는다.
    /// 연출은 TriggerShotFactory 의 SystemConditionPresentation 이 이름(SourceCardName)으로 고른다.
    /// </summary>
    public class LeaderDamageWhenCharacterLeave : AreaCondition {
        /// <summary>
        /// Name is passed to every ConditionTriggerExecution this class creates.
        /// </summary>
        public const string Name = "LeaderDamageWhenCharacterLeave";

        [JsonProperty]
        public readonly float Factor;

        [JsonConstructor]
        public LeaderDamageWhenCharacterLeave(int sourceId, int conditionId, List<SlotEnum> area, int? duration, float factor)
            : base(sourceId, conditionId, area, duration) {
            Factor = factor;
        }

        public override List<IExecution> ProcessAddCondition(Duel duel) {
            return new List<IExecution> {
                new ConditionTriggerExecution(null, ConditionId, Name, new List<TargetInfo>(), ConditionStatus.Add)
            };
        }

        public override List<IExecution> ProcessCharacterLeave(Duel duel, int targetId) {
            var executions = new List<IExecution>();
            var slot = duel.Battlefield.FindSlot(targetId);
            if (slot == null) {
                return executions;
            }
            var character = slot.GetCharacter();
            // The cast truncates toward zero: attack 5 with Factor 0.5 gives 2, while attack 1
            // with Factor 0.5 gives 0, and a zero result returns no executions.
            var damage = (int)(character.GetAttack() * Factor);
            if (damage <= 0) {
                return executions;
            }
            var player = duel.GetPlayer(character.Controller);
            executions.Add(new ConditionTriggerExecution(null, ConditionId, Name, new List<TargetInfo> { new TargetInfo(slot) }, ConditionStatus.Activate));
            // Example: leader HP 3 and damage 5 record a new HP of 0 together with a damage of 5.
            executions.Add(new SetLeaderHp(character.Controller, Math.Max(0, player.HP - damage), damage));
            return executions;
        }

        public override object Clone() {
            var condition = new LeaderDamageWhenCharacterLeave(SourceId, ConditionId, Area, Duration, Factor);
            condition.ElapsedTurn = ElapsedTurn;
            return condition;
        }
    }
}
