namespace EvtaRel.Duel
{
    public static class TargettingExtMethod
    {
        /// <summary>
        /// 리더(플레이어)를 대상으로 삼는 기준인지
        /// </summary>
        public static bool IsLeaderTargetBase(this TargettingBase targettingBase)
        {
            return targettingBase == TargettingBase.MyLeader || targettingBase == TargettingBase.OpponentLeader;
        }

        /// <summary>
        /// 리더 대상에 거는 조건 필터인지 (슬롯이 아니라 플레이어의 덱/손패/자원을 본다)
        /// </summary>
        public static bool IsLeaderFilterType(this TargettingFilter filter)
        {
            switch (filter)
            {
                case TargettingFilter.HasRecruitCharacterInLibrary:
                case TargettingFilter.OutsidetheBoxFilter:
                case TargettingFilter.PlayerHasResource:
                    return true;
            }
            return false;
        }
    }
}
