namespace ClientMV.UI
{
    public partial class RibbonMessage
    {
        /// <summary>
        /// 리본의 종류. 한 RibbonMessage 가 여러 종류의 리본(RibbonObj)을 가질 수 있어 비트로 합쳐 둡니다
        /// (리본 테스트 화면은 드롭다운 순서 i 를 1 &lt;&lt; i 로 고릅니다).
        /// </summary>
        [System.Flags]
        public enum Type
        {
            None = 0,
            RibbonB_1 = 1 << 0,
            RibbonB_2 = 1 << 1,
            RibbonC_1 = 1 << 2,
            BattleLog_2 = 1 << 3,
        }
    }
}
