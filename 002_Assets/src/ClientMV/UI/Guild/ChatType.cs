namespace ClientMV.UI.Guild
{
    /// <summary>
    /// The default is Chat (0); Request_Card has value 3.
    /// </summary>
    public enum ChatType
    {
        Chat,
        Chat_Me,
        Notice,     // 변경, 가입, 탈퇴
        Request_Card,
    }
}
