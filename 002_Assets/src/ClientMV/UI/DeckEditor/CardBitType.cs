using ClientMV.Protocol;

namespace ClientMV.UI.DeckEditor
{
    /// <summary>
    /// FilterData.CardType 의 카드 종류 비트 (1 << CardType): 캐릭터 카드 둘이다.
    /// BinderContainer 가 같은 자리에서 근접/원거리 캐릭터 비트로 공격/체력 정렬을 보일지 정한다.
    /// </summary>
    public static class CardBitType
    {
        public const int Monster = 1 << (int)CardType.MeleeCharacterCard;
        public const int UserItem = 1 << (int)CardType.RangeCharacterCard;
    }
}
