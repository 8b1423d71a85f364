using UnityEngine;

namespace ClientMV.UI
{
    /// <summary>
    /// NotchSupportHelper 의 인스펙터 값: 노치 덮개 사용 여부, 가로 강제, 여백(left/bottom/right/top)
    /// </summary>
    public partial class NotchSupportHelper
    {
        /// <summary>
        /// This default applies only until the inspector stores a value.
        /// </summary>
        [SerializeField]
        private bool useCover = true;
        [SerializeField]
        private bool forceHorizontal;
        [SerializeField]
        private float left;
        [SerializeField]
        private float bottom;
        [SerializeField]
        private float right;
        [SerializeField]
        private float top;

        private RectTransform rectTm;
        /// <summary>
        /// Marks RectTransform properties as driven, so the editor does not let them be edited by
        /// hand.
        /// </summary>
        private DrivenRectTransformTracker tracker;
    }
}
