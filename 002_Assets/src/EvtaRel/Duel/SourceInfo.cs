namespace EvtaRel.Duel
{
    /// <summary>
    /// 대상 선택의 기준: 효과를 쓰는 플레이어와 기준 슬롯/캐릭터 (없을 수 있음)
    /// </summary>
    public class SourceInfo
    {
        public readonly PlayerNo PlayerNo;
        public readonly Slot Slot;
        public readonly Character Character;

        public SourceInfo(PlayerNo playerNo, Slot slot, Character character)
        {
            PlayerNo = playerNo;
            Slot = slot;
            Character = character;
        }
    }
}
