using Melvezo;

namespace ClientMV.DebugMenu
{
    // 버튼 활성화 정보를 바루리니다
    public class DebugMenuButtonActive : MessageBase
    {
        public bool IsActive;
    }

    /// <summary>
    /// 씬 안에 OnSceneCenterButton 에서 사용하는 컴포넌트가 있는 컨테이너가 존재하지 않으므로
    /// 문제를 해결하기 위해 만들어진 메시지
    /// </summary>
    public class DebugMenuLoadSoundScene : MessageBase
    {
        /// <summary>
        /// This callback is carried with the message and stays null if the sender leaves it unset.
        /// </summary>
        public System.Action Complete;
    }

}
