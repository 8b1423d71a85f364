namespace ClientMV.UI
{
    using UnityEngine;
    using UnityEngine.UI;
    using Melvezo;

    /// <summary>
    /// MVUIAssistant 의 나머지: 인스펙터 설정(이벤트 이름, 메시지 필터 방식)과 Awake 에서 찾아 두는 값들
    /// </summary>
    public partial class MVUIAssistant
    {
        [SerializeField]
        string eventName;

        /// <summary> 이벤트 이름이 없으면 부모 이름을 모두 붙여 필터를 만드는 옛 방식 </summary>
        public bool UseLegacyMode;

        /// <summary> 위쪽 UIEventPrefix 들의 접두어를 필터 앞에 붙입니다 </summary>
        public bool UseHierarchyPrefix = true;

        /// <summary>
        /// True from pointer down until exit or up, so a click needs both down and up on this
        /// object without leaving it in between.
        /// </summary>
        protected bool pressed;

        GameObject gameObj;
        Component localReceiver;
        string messageFilter;
        Dispatcher dispatcher;
        Button button;

        bool UseLocalReceiver => !UseLegacyMode;
    }
}
