using EvtaRel;
using Melvezo;


namespace ClientMV.DebugMenu
{
    /// <summary>
    /// 푸시 메뉴를 닫거나, 키워드 검색이 될 때 본인에게 메세지를 보내기 위한 객체
    /// </summary>
    public class DebugMenuMessage : MessageBase
    {
        /// <summary>
        /// Neither property is set when these menus dispatch "CloseMenu".
        /// </summary>
        public string InputName { get; set; }
        public PlayerNo Player { get; set; }
    }
}
