namespace ClientMV.Protocol
{
    public enum ProductType
    {
        Card,	//카드
        Deck,	//덱
        Leader, //리더

        RandomBox,  // 랜덤 박스
        Money,  // 재화
        Package,  // 작은 보따리
        Exp,	//경험치
        /// <summary>
        /// Keep Count last so its value equals the number of product types above it, which is 7.
        /// </summary>
        Count
    }
}
