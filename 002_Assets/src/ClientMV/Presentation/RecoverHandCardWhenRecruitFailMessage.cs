namespace ClientMV.Presentation
{
    /// <summary>
    /// 모집(소환)에 실패한 카드를 손패로 되돌린다
    /// </summary>
    public class RecoverHandCardWhenRecruitFailMessage : PlayerMessageBase
    {
        public int CardId;
    }
}
