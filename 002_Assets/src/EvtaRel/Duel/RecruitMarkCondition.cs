/*
 * Recruit marks that record which players are targeted, whether the holder's own effect has been
 * processed, whether recruiting from hand is marked, and which character cards appeared. The two
 * subclasses add no behavior and differ from the base only by type, so the before-recruit and
 * after-recruit stages can be told apart by type.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;

namespace EvtaRel.Duel
{
    // 리크루트를 각인 시킴
    public class RecruitMarkCondition : Condition
    {
        public RecruitMarkCondition(int sourceCardId, int conditionId, List<PlayerNo> targetSides, bool abilityProcessed, bool markRecruitFromHand, List<int> recruitCharacterIdList)
            : base(sourceCardId, conditionId)
        {
            // Both lists are stored as passed, not copied, so the caller and this condition share
            // them.
            TargetSides = targetSides;
            AbilityProcessed = abilityProcessed;
            MarkRecruitFromHand = markRecruitFromHand;
            RecruitCharacterIdList = recruitCharacterIdList;
        }

        [JsonProperty]
        public List<PlayerNo> TargetSides; // 대상 플레이어
        [JsonProperty]
        public bool AbilityProcessed { get; set; } // 자속 효과 처리 됬는지

        [JsonProperty]
        public readonly bool MarkRecruitFromHand;

        [JsonProperty]
        public List<int> RecruitCharacterIdList { get; set; } // 버스트 중 등장한 캐릭터 카드.

        public override object Clone()
        {
            // The clone reuses the same TargetSides and RecruitCharacterIdList instances, so
            // adding a recruited id through a clone also changes the original.
            return new RecruitMarkCondition(SourceCardId, ConditionId, TargetSides, AbilityProcessed, MarkRecruitFromHand, RecruitCharacterIdList);
        }
    }

    // 리크루트에 의해 등장하기 직전의 캐릭터 카드들
    public class ProcessBeforeRecruitCondition : RecruitMarkCondition // 리크루트를 각인 시킴
    {
        public ProcessBeforeRecruitCondition(int sourceCardId, int conditionId, List<PlayerNo> targetSides, bool abilityProcessed, bool markRecruitFromHand, List<int> recruitCharacterIdList)
            : base(sourceCardId, conditionId, targetSides, abilityProcessed, markRecruitFromHand, recruitCharacterIdList)
        {            
        }

        public override object Clone()
        {
            // Each subclass overrides Clone to rebuild its own type; inheriting the base Clone
            // would turn a copy back into a plain RecruitMarkCondition.
            return new ProcessBeforeRecruitCondition(SourceCardId, ConditionId, TargetSides, AbilityProcessed, MarkRecruitFromHand, RecruitCharacterIdList);
        }
    }

    // 리크루트에 의해 등장하고 난 후의 캐릭터 카드들
    public class ProcessAfterRecruitCondition : RecruitMarkCondition // 리크루트를 각인 시킴
    {
        public ProcessAfterRecruitCondition(int sourceCardId, int conditionId, List<PlayerNo> targetSides, bool abilityProcessed, bool markRecruitFromHand, List<int> recruitCharacterIdList)
            : base(sourceCardId, conditionId, targetSides, abilityProcessed, markRecruitFromHand, recruitCharacterIdList)
        {
        }

        public override object Clone()
        {
            return new ProcessAfterRecruitCondition(SourceCardId, ConditionId, TargetSides, AbilityProcessed, MarkRecruitFromHand, RecruitCharacterIdList);
        }
    }
}
