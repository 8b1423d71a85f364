/*
 * Landing trap set for one hurled character. On entry it checks that the arrival is that exact
 * card from the same recruitment, then damages the stored targets that are still on the
 * battlefield and removes itself. Any other arrival leaves it untouched.
 */
using System.Collections.Generic;
using System.Linq;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;

namespace EvtaRel.Duel {
    /// <summary>
    /// 던져진 캐릭터(CharacterId, 같은 모집 회차)가 이 슬롯에 떨어지면 주위의 적 캐릭터(Targets)가 Damage 를 받고 상태는 사라진다 (TacticalHurlAction).
    /// </summary>
    public class NeighborCharacterDamageSlotCondition : SlotCondition {
        [JsonProperty]
        public readonly int CharacterId;

        [JsonProperty]
        public readonly int RecruitCount;

        [JsonProperty]
        public readonly int Damage;

        [JsonProperty]
        public readonly List<TargetInfo> Targets;

        [JsonConstructor]
        public NeighborCharacterDamageSlotCondition(int sourceId, int conditionId, int characterId, int recruitCount, int damage, List<TargetInfo> targets)
            : base(sourceId, conditionId, null, ConditionType.Normal) {
            CharacterId = characterId;
            RecruitCount = recruitCount;
            Damage = damage;
            // A null list becomes empty, so Clone and the Where filter never dereference null.
            Targets = targets ?? new List<TargetInfo>();
        }

        public override List<IExecution> ProcessCharacterEnterSlot(Duel duel, SlotEnum slotEnum) {
            var executions = new List<IExecution>();
            var character = duel.Battlefield.GetSlot(slotEnum).GetCharacter();
            // RecruitCount separates two recruitments of the same CardId, so a re-recruited copy
            // of that card does not set the trap off.
            if (character == null || character.CardId != CharacterId || character.RecruitCount != RecruitCount) {
                return executions;
            }
            // Targets without a CharacterId (slots, leaders) and characters already gone are
            // dropped; for example, three saved targets with one knocked out leaves two.
            var targets = Targets.Where(target => target.CharacterId.HasValue && duel.Battlefield.FindCharacter(target.CharacterId.Value) != null).ToList();
            executions.Add(ConditionFactory.CreateConditionTriggerExecution(duel, SourceId, ConditionId, slotEnum, ConditionStatus.Remove));
            executions.AddRange(TriggerHelper.ProcessDamage(duel, SourceId, targets, Damage));
            executions.Add(new RemoveSlotCondition(slotEnum, ConditionId));
            return executions;
        }

        public override object Clone() {
            // ToList gives the clone its own list, though the TargetInfo items in it are shared.
            return new NeighborCharacterDamageSlotCondition(SourceId, ConditionId, CharacterId, RecruitCount, Damage, Targets.ToList()) { ElapsedTurn = ElapsedTurn, ProcessTurn = ProcessTurn };
        }
    }
}
