/*
 * Shrinks the spacing of a horizontal or vertical layout group when its children no longer fit.
 * Every frame, in edit mode too, it adds up the children's sizes along the layout axis, the
 * padding and the default gaps, and compares the total with the group's own size. If the content
 * fits, the default spacing is used; otherwise the overflow is taken out of the gaps.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI
{
    [ExecuteInEditMode]
    public class LayoutGroupSpaceingAssistant : MonoBehaviour
    {
        [SerializeField] HorizontalOrVerticalLayoutGroup layoutGroup = null;
        [SerializeField] float defaultSpacing = 20.0f;

        private RectTransform layoutRectTf;
        private bool isHorizontal; // false is Vertical

        private void Awake()
        {
            Initialize();
        }

        private void Initialize()
        {
            // Force-expand is turned off so children keep their own sizes, which the sums in
            // Update rely on.
            if (layoutGroup != null)
            {
                layoutGroup.childForceExpandWidth = false;
                layoutGroup.childForceExpandHeight = false;

                layoutRectTf = layoutGroup.GetComponent<RectTransform>();
                isHorizontal = layoutGroup is HorizontalLayoutGroup;
            }
            else
            {
                // Without a layout group, Update returns at once, so this only records the
                // transform.
                layoutRectTf = transform as RectTransform;
            }
        }

        private void Update()
        {
            if (layoutGroup == null)
                return;

            if (isHorizontal)
            {
                // Example: three children 100 wide, spacing 20 and padding 10 and 10 give 2*20 +
                // 20 + 300 = 360.
                float preferredWidth = (layoutRectTf.childCount - 1) * defaultSpacing + layoutGroup.padding.left + layoutGroup.padding.right;
                for (int i = 0; i < layoutRectTf.childCount; i++)
                {
                    preferredWidth += (layoutRectTf.GetChild(i) as RectTransform).rect.width;
                }

                UpdateSpacing(preferredWidth, layoutRectTf.rect.width);
            }
            else
            {
                float preferredHeight = (layoutRectTf.childCount - 1) * defaultSpacing + layoutGroup.padding.top + layoutGroup.padding.bottom;
                for (int i = 0; i < layoutRectTf.childCount; i++)
                {
                    preferredHeight += (layoutRectTf.GetChild(i) as RectTransform).rect.height;
                }

                UpdateSpacing(preferredHeight, layoutRectTf.rect.height);
            }
        }

        /// <summary>
        /// Shares the overflow among the gaps. Example: 360 preferred in a 340-wide group gives 20
        /// - 20/2 = 10. A negative result is kept at -12 or lower, so -5 becomes -12 while -60
        /// stays -60.
        /// </summary>
        private void UpdateSpacing(float preferred, float current)
        {
            if (preferred < current)
            {
                layoutGroup.spacing = defaultSpacing;
            }
            else
            {
                layoutGroup.spacing = defaultSpacing - (preferred - current) / (layoutRectTf.childCount - 1);
                if (layoutGroup.spacing < 0)
                {
                    layoutGroup.spacing = Mathf.Min(-12f, layoutGroup.spacing);
                }
            }
        }
    }
}
