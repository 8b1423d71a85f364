namespace ClientMV.UI.Guild
{
    // GuildModule.Guild_State 의 칸 (길드 메뉴 레드닷). 0 = 카드 지원, 1 = 가입 신청 (GuildTabUI 와 같은 순서)
    public enum GuildReddotState
    {
        YouCanGetCards = 0,
        JoinReqeustOrMailReceived = 1,
        InviteGuild = 2,
        NewMessageInGuild = 3,
    }
}
