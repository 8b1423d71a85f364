using Melvezo;

namespace ClientMV.Data
{
    /// <summary>스테이지 데이터 클래스</summary>
    public class StageClearData
    {
        public static readonly int MAXIMUM_DAILY_CLEAR_REWARD_COUNT = 3;

        public StageClearData(int clearCount = 0)
        {
            ClearCount = clearCount;
            // State is set only here; changing ClearCount later leaves State unchanged.
            State = ClearCount > 0 ? StageState.Cleared : StageState.ToClear;
        }

        /// <summary>스테이지별로 받은 클리어 보상 수</summary>
        public int ClearCount { get; set; }

        /// <summary>스테이지 클리어 상태</summary>
        public StageState State { get; set; }

        /// <summary>클리어 여부</summary>
        public bool IsCleared() { return State == StageState.Cleared; }
    }
}
