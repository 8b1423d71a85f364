using System;
using UnityEngine;

namespace ClientMV.UI {
    /// <summary>
    /// 별도의 에디터를 구현하는 대신 인스펙터의 스트링 필드에서 사용할 수 있는 백스테이지 도우미 PropertyAtrribute입니다.<br/>
    /// 복잡한 프로퍼티 드로어가 별도로 구현되어 있지 않으므로 프로젝트 전체에서 한 번에 바꾸려면 관련 에디터를 구현해야 합니다.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class CardNameAttribute : PropertyAttribute {
        /// <summary>
        /// Takes no arguments and stores nothing; it only tags a field.
        /// </summary>
        public CardNameAttribute() {
            
        }
    }
}
