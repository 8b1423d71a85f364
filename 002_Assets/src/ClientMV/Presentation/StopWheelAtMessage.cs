namespace ClientMV.Presentation
{
    /// <summary>
    /// 카드 휠(포탈)을 멈춰 그 카드를 가운데에 보인다
    /// </summary>
    public class StopWheelAtMessage : PlayerMessageBase
    {
        public string CardName;
    }
}
