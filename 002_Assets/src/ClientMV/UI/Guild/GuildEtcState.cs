namespace ClientMV.UI.Guild
{
    // 길드 기타 버튼 레드닷이 보는 GuildModule.Guild_State 의 칸 (GuildEtcPopup 의 가입 신청 버튼과 같은 칸)
    public enum GuildEtcState
    {
        JoinRequest = 1,
    }
}
