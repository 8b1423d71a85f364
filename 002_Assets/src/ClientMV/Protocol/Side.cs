namespace ClientMV.Protocol
{
    public enum Side
    {
        General,    //일반
        Cosmic,    //코스믹
        Enhanced,    //강화인
        Tech,    //테크
        Mystic,    //신비
        /// <summary>
        /// Count stays last so its value, 5, equals the number of sides.
        /// </summary>
        Count,
    }
}
