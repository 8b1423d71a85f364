namespace ClientMV.UI
{
    using UnityEngine;

    /// <summary>
    /// SelectorBox 의 인스펙터 값: Awake 에서 적용하는 가로/세로 배율
    /// </summary>
    public partial class SelectorBox
    {
        /// <summary>
        /// A value of 1.0 keeps that axis unchanged.
        /// </summary>
        [SerializeField]
        float scaleX = 1.0f;
        [SerializeField]
        float scaleY = 1.0f;
    }
}
