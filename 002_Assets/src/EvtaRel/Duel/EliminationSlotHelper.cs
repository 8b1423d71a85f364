namespace EvtaRel.Duel
{
    /// <summary>
    /// 섬멸전 전장의 칸 위치: 인덱스 = lane * Battlefield.EliminationRow + line.
    /// lane 은 EliminationColumn 개의 줄, line 은 한 줄 안의 칸(EliminationRow 개).
    /// </summary>
    public static class EliminationSlotHelper
    {
        public static int GetEliminationLine(SlotEnum slotEnum)
        {
            return slotEnum.GetIndex() % Battlefield.EliminationRow;
        }

        public static int GetEliminationLane(SlotEnum slotEnum)
        {
            return slotEnum.GetIndex() / Battlefield.EliminationRow;
        }

        public static SlotEnum GetEliminationSlotEnum(int line, int lane)
        {
            return (lane * Battlefield.EliminationRow + line).ConvertIndexToSlotEnum();
        }
    }
}
