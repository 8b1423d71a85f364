/*
 * An area condition that decides which targets of a hit are blocked. ProcessBlock always returns
 * an empty execution list, and its real result is the blocked list. That list holds character
 * targets that stand inside Area and are controlled by the controller of this condition's source.
 * Each blocked card id is noted once in EffectCardList.
 */
using System.Collections.Generic;
using System.Linq;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;

namespace EvtaRel.Duel {
    /// <summary>
    /// 아이언맨(블랙&골드)의 방어 영역: 영역 안에 있는 아군 캐릭터는 상대의 트리거/액션 카드/리더 스킬 데미지를 막는다 (TriggerHelper.ProcessDamageTrigger 가 부른다).
    /// </summary>
    public class IronManBlackGoldAreaCondition : AreaCondition {
        [JsonConstructor]
        public IronManBlackGoldAreaCondition(int sourceId, int conditionId, List<SlotEnum> area, int? duration)
            : base(sourceId, conditionId, area, duration) {
        }

        public List<IExecution> ProcessBlock(Duel duel, int sourceId, AttackedType attackedType, List<TargetInfo> targets, out List<TargetInfo> blocked) {
            blocked = new List<TargetInfo>();
            var executions = new List<IExecution>();
            // Battle attacks are not blocked, and nothing is blocked once the source card can no
            // longer be found.
            if (attackedType == AttackedType.Battle || duel.FindCardDesc(SourceId) == null) {
                return executions;
            }
            var controller = duel.GetController(SourceId);
            // A hit from the condition's own controller is not blocked; only a source with a
            // different controller is.
            if (duel.GetController(sourceId) == controller) {
                return executions;
            }
            foreach (var target in targets.Where(target => target.TargetType == TargetInfo.Type.Character && target.SlotEnum.HasValue)) {
                var character = duel.Battlefield.FindCharacter(target.CharacterId.Value);
                if (character != null && character.Controller == controller && Area.Contains(target.SlotEnum.Value)) {
                    blocked.Add(target);
                    // The Contains check keeps EffectCardList free of duplicates when one
                    // character is blocked by several hits.
                    if (EffectCardList.Contains(character.CardId) == false) {
                        EffectCardList.Add(character.CardId);
                    }
                }
            }
            return executions;
        }

        public override object Clone() {
            var condition = new IronManBlackGoldAreaCondition(SourceId, ConditionId, Area, Duration);
            condition.ElapsedTurn = ElapsedTurn;
            // ToList copies EffectCardList, so blocking in the clone does not change the
            // original's list.
            condition.EffectCardList = EffectCardList.ToList();
            return condition;
        }
    }
}
