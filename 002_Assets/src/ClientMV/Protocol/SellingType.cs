namespace ClientMV.Protocol
{
    public enum SellingType
    {
        Once,    //1회판매
        TimeBonus,    //시간 흐를 때마다 가격 하락
        Fixed,    //고정 순환
        Random,    //랜덤 순환
        Periodic,    //기간 판매
        /// <summary>
        /// Count stays last so its value, 5, equals the number of selling types.
        /// </summary>
        Count,
    }
}
