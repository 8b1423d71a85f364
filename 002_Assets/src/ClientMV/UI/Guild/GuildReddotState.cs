namespace ClientMV.UI.Guild
{
    // GuildModule.Guild_State 의 칸 (길드 메뉴 레드닷). 1 = 가입 신청, 2 = 가입, 3 = 채팅, 4 = 카드 요청 충전 (GuildModule.GuildStateType 와 같은 칸)
    public enum GuildReddotState
    {
        YouCanGetCards = 4,
        JoinReqeustOrMailReceived = 1,
        InviteGuild = 2,
        NewMessageInGuild = 3,
    }
}
