using ClientMV.Data;

namespace ClientMV.UI
{
    /// <summary>
    /// 출석 팝업 (프리팹 AttendanceCheckPopup_new). 월간/주간 탭은 AttendanceCheckPopup 의 것을 씁니다.
    /// 신규 유저 출석 기간에는 신규 유저 보상을 받아야 월간 보상을 받은 것으로, 주간 출석 기간이 아니면 주간 보상을 받은 것으로 봅니다.
    /// </summary>
    public class AttendanceCheckPopup_new : AttendanceCheckPopup
    {
        public void Initialize(bool isNewUserRewardReceive, bool isNewUserPeriod, bool isMonthRewardReceive, bool isWeekRewardReceive, bool isWeekPeriod, AttendanceRewardDecoData attendanceRewardDecoData)
        {
            bool monthReceived = isMonthRewardReceive && (isNewUserPeriod == false || isNewUserRewardReceive);
            bool weekReceived = isWeekPeriod == false || isWeekRewardReceive;

            Initialize(monthReceived, weekReceived);
        }
    }
}
