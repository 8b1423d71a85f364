/*
 * Holds RibbonMessage's runtime state: the ribbon objects set up in the inspector, a queue of
 * pending messages, the animator, and a Ready/Show/Hide state with the remaining wait time and a
 * time scale.
 */
namespace ClientMV.UI
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// RibbonMessage 의 나머지: 리본 오브젝트 목록, 메시지 대기열, 보이기/숨기기 상태
    /// </summary>
    public partial class RibbonMessage
    {
        enum State
        {
            Ready,
            Show,
            Hide,
        }

        [SerializeField]
        List<RibbonObj> ribbonObjList = new List<RibbonObj>();
        [SerializeField]
        float defaultDelay = 2f;
        [SerializeField]
        float fastDelay = 1f;

        Type type;
        Queue<MessageInfo> messageQueue = new Queue<MessageInfo>();
        Animator animator;
        State state = State.Ready;
        float remainWait;
        float timeScale = 1f;

        public partial class RibbonObj
        {
            /// <summary>
            /// Type is a Flags enum, so one ribbon object's type may combine several bits.
            /// </summary>
            public Type type;
            public Text text;
            public List<GameObject> objectList = new List<GameObject>();
        }

        public partial class MessageInfo
        {
            public readonly string text;
            public readonly Type type;
            public readonly IEnumerator showComplete;
        }
    }
}
