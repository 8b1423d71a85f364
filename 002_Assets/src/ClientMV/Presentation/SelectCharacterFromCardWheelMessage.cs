namespace ClientMV.Presentation
{
    /// <summary>
    /// 카드 휠에서 캐릭터 선택
    /// </summary>
    public class SelectCharacterFromCardWheelMessage : PlayerMessageBase
    {
        /// <summary>
        /// Plain public fields; IsCenter defaults to false when never assigned.
        /// </summary>
        public string CardName;
        public bool IsCenter;
    }
}
