using System;
using System.Collections.Generic;

namespace EvtaRel.Duel
{
    /// <summary>
    /// 두 슬롯 사이의 관계 (이웃, 십자, 대각, 거리, 경로)
    /// </summary>
    public static class SlotEnumHelper
    {
        public static bool IsNeighborSlotEnum(SlotEnum a, SlotEnum b)
        {
            return a.IsNeighbor(b);
        }

        public static bool IsCrossNeighborSlotEnum(SlotEnum a, SlotEnum b)
        {
            return a.IsCrossNeighbor(b);
        }

        public static bool IsCrossSlotEnum(SlotEnum a, SlotEnum b)
        {
            return a.IsCross(b);
        }

        /// <summary>
        /// 대각선 위에 있는지
        /// </summary>
        public static bool IsCrissCrosSlotEnum(SlotEnum a, SlotEnum b)
        {
            var lineGap = Math.Abs(a.GetLine() - b.GetLine());
            var laneGap = Math.Abs(a.GetLane() - b.GetLane());
            return lineGap != 0 && lineGap == laneGap;
        }

        /// <summary>
        /// 한 칸 건너 (직선 또는 대각선으로 두 칸) 떨어져 있으면 사이 칸의 줄과 레인을 돌려준다.
        /// </summary>
        public static bool IsTwoSlotDistanceSlotEnum(SlotEnum start, SlotEnum end, out int midLine, out int midLane)
        {
            var lineGap = end.GetLine() - start.GetLine();
            var laneGap = end.GetLane() - start.GetLane();
            midLine = start.GetLine() + lineGap / 2;
            midLane = start.GetLane() + laneGap / 2;
            var isTwo = (Math.Abs(lineGap) == 2 || lineGap == 0) && (Math.Abs(laneGap) == 2 || laneGap == 0) && (lineGap != 0 || laneGap != 0);
            return isTwo;
        }

        /// <summary>
        /// 같은 줄이나 레인에 있으면 사이에 있는 칸들을 path 에 담는다.
        /// </summary>
        public static bool IsSameLaneOrLineSlotEnum(SlotEnum start, SlotEnum end, ref List<SlotEnum> path)
        {
            if (start == end || start.IsCross(end) == false)
            {
                return false;
            }
            var slots = GetSlotEnumsStartToEnd(start, end);
            slots.Remove(end);
            path.AddRange(slots);
            return true;
        }

        /// <summary>
        /// start 다음 칸부터 end 까지 한 칸씩 (직선/대각선) 지나는 슬롯들
        /// </summary>
        public static List<SlotEnum> GetSlotEnumsStartToEnd(SlotEnum start, SlotEnum end)
        {
            var result = new List<SlotEnum>();
            var line = start.GetLine();
            var lane = start.GetLane();
            var endLine = end.GetLine();
            var endLane = end.GetLane();
            while (line != endLine || lane != endLane)
            {
                line += Math.Sign(endLine - line);
                lane += Math.Sign(endLane - lane);
                result.Add(Slot.GetSlotEnum(line, lane));
            }
            return result;
        }
    }
}
