using UnityEngine;

namespace Melvezo
{
    // 버튼의 EventName의 Prefix. GameObject명 대신 이것이 defined 되면
    // GameObject명을 대체한다. 하나의 버튼(dispatchTo EventKeeper)을 가지는 페이지가
    // 변경되어도 페이지마다의 다르게 반응하도록 한다.
    [AddComponentMenu("SUF/UI/UIEventPrefix")]
    public class UIEventPrefix : MonoBehaviour
    {
        public string EventName;

        public string Prefix
        {
            // A null or empty EventName falls back to the GameObject name, e.g. EventName "" on
            // "Close" yields "Close".
            get { return !EventName.IsNullOrEmpty() ? EventName : this.name; }
        }
    }
}
