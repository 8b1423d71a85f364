namespace ClientMV.UI.Guild
{
    // 길드 정보/레벨 화면의 기타 버튼 레드닷이 보는 GuildModule.Guild_State 의 칸: 관리자가 받는 가입 신청 칸 (GuildEtcState.JoinRequest 와 같은 칸)
    public enum GuildMemberStatus
    {
        Manager = 1,
    }
}
