/*
 * Holds one stage's clear count and its progress state relative to the player's furthest cleared
 * stage ID.
 */
using EvtaRel;

namespace ClientMV
{
    public class StageClearData
    {
        public StageClearData(int clearCount = 0)
        {
            ClearCount = clearCount;
            State = StageState.NotCleared;
        }

        public int StageID { get; set; }
        public int ClearCount { get; set; }
        public StageState State { get; set; }

        /// <summary>
        /// Example with maxStageID 5: stages 5 and below are Cleared, stage 6 is ToClear, and
        /// stages 7 and above are NotCleared. ClearCount is not changed.
        /// </summary>
        public void SetClearState(int maxStageID)
        {
            if (StageID <= maxStageID)
                State = StageState.Cleared;
            else if (StageID == maxStageID + 1)
                State = StageState.ToClear;
            else
                State = StageState.NotCleared;
        }

        public bool IsCleared()
        {
            return State == StageState.Cleared;
        }
    }
}
