using EvtaRel.Data;

namespace EvtaRel.Duel
{
    /// <summary>
    /// 어벤져스 안테그 데이 : 타노스 리더 정보 (타입 시스템)
    /// </summary>
    public class ThanosLeader : Leader
    {
        // TypeConditionLeaderSkill에서 사용;
        public bool IsLeftLaneMatchCountFour;
        public bool IsMiddleLaneMatchCountFour;
        public bool IsRightLaneMatchCountFour;

        public ThanosLeader(string name, int defaultLeaderHp, bool isLeaderSkillUsable) : base(name, defaultLeaderHp, isLeaderSkillUsable)
        {
            // All three lane flags start false, so a new leader reports no lane with a match count
            // of four until something sets one.
            IsLeftLaneMatchCountFour = false;
            IsMiddleLaneMatchCountFour = false;
            IsRightLaneMatchCountFour = false;
        }
    }

}
