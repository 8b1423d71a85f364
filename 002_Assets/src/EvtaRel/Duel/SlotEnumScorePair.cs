namespace EvtaRel.Duel
{
    /// <summary>
    /// 적의 위치와 보석 점수를 묶은 자료형
    /// </summary>
    public class SlotEnumScorePair
    {
        /// <summary>
        /// Both fields are set once in the constructor and cannot change afterwards.
        /// </summary>
        public readonly SlotEnum SlotEnum;
        public readonly int Score;

        public SlotEnumScorePair(SlotEnum slotEnum, int score)
        {
            this.SlotEnum = slotEnum;
            this.Score = score;
        }
    }
}
