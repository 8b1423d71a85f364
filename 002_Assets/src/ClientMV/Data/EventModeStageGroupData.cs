using System;
using System.Collections.Generic;

namespace ClientMV.Data
{
    // 이벤트 모드 스테이지 묶음 (Data/EventModeStageGroupData). 기간(StartTime ~ EndTime, UTC, 없으면 제한 없음)과 요일 안에서만 열립니다.
    public class EventModeStageGroupData
    {
        public string Id;
        public string TitleKey;
        public string CoverImagePath;
        public DateTime? StartTime;
        public DateTime? EndTime;
        public HashSet<DayOfWeek> AvailableDayOfWeekSet = new HashSet<DayOfWeek>();
        public List<int> StageIdList = new List<int>();

        public bool IsAvailable(DateTime utcNow)
        {
            if (StartTime != null && utcNow < StartTime.Value)
                return false;
            if (EndTime != null && utcNow >= EndTime.Value)
                return false;
            return AvailableDayOfWeekSet.Contains(utcNow.DayOfWeek);
        }

        // 요일 이벤트: 모든 요일에 열리지는 않는 묶음
        public bool IsDailyEvent()
        {
            return AvailableDayOfWeekSet.Count < 7;
        }
    }
}
