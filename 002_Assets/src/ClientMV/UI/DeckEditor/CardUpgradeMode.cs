using Melvezo;

namespace ClientMV.UI.DeckEditor
{
    /// <summary>
    /// 카드 레벨업 방식. 기능 표(FeatureMatrix)의 "CardLevelUp" 상태로 정합니다: 켜져 있으면(Enable) 비용을 치르는 레벨업 팝업을 열고, 아니면 바로 레벨업을 요청합니다.
    /// </summary>
    public enum CardUpgradeMode
    {
        Cost = FeatureOption.Enable,
    }
}
