namespace ClientMV.UI
{
    using UnityEngine.UI;

    /// <summary>
    /// SaveImageButtonHelper 의 나머지: Awake 에서 찾는 저장 버튼 (저장하는 동안 누를 수 없습니다)
    /// </summary>
    public partial class SaveImageButtonHelper
    {
        /// <summary>
        /// Set in Awake. RequireComponent guarantees a Button exists on this object.
        /// </summary>
        Button button;
    }
}
