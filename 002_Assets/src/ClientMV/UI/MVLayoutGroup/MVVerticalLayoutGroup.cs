/*
 * Places this object's RectTransform children in a single top-to-bottom column inside the
 * inherited padding, using the inherited childAlignment for horizontal placement. UpdateChildAlign
 * does one full pass and SetLayoutVertical triggers it. After the children are stacked, the pass
 * does one of two things. It either resizes this rect's height to fit the stack, or, for middle
 * and lower alignment, moves the already placed children down by part of the unused inner height.
 */
using ClientMV.UI.MVLayoutGroup;
using Melvezo;
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


namespace ClientMV.UI.MVLayoutGroup
{
    public class MVVerticalLayoutGroup : MVLayoutGroup
    {
        /// <summary>
        /// Gap placed between consecutive children. It is added after every child, and groupHeight
        /// starts at minus this value, so n children count n-1 gaps.
        /// </summary>
        [SerializeField] private float spacing;
        /// <summary>
        /// When on, the pass sets this rect's height to the stack height plus top and bottom
        /// padding. The middle and lower shift is then skipped entirely.
        /// </summary>
        [SerializeField, LabelText("정렬 후 세로 길이 조정")] private bool updateVerticalFit;
        /// <summary>
        /// Editable only while updateVerticalFit is off. When set, the middle and lower shift is
        /// applied only if the stack fits within the rect's height. A taller stack stays pinned
        /// under the top padding.
        /// </summary>
        [SerializeField, LabelText("헤드 안쪽으로 고정")]
        [EnableIf(nameof(EnableIf_isLockBound))]
        private bool isLockdBound;
        /// <summary>
        /// When on, children reported inactive by GetActiveSelf are neither positioned nor counted
        /// in the stack height.
        /// </summary>
        [SerializeField, LabelText("Active꺼진 객체 제외")] private bool excludeDeactivatedObject = true;
        

        protected override void UpdateChildAlign()
        {
            float x = 0;
            float y;
            // Top inner edge in local space, measured from the pivot. Example: height 200, pivot.y
            // 0.5 and padding.top 10 give y = 100 - 10 = 90.
            y = rectTransform.rect.height * (1f - rectTransform.pivot.y) - padding.top;
            float gridAlignX = 0;
            float gridAlignY = 0;
            // Chooses the horizontal anchor line x: the left edge plus padding.left, the exact
            // center with no padding, or the right edge minus padding.right. Example: width 300,
            // pivot.x 0.5, left alignment and padding.left 5 give x = 300 * (0 - 0.5) + 5 = -145.
            switch (childAlignment)
            {
                case TextAnchor.UpperLeft:
                case TextAnchor.MiddleLeft:
                case TextAnchor.LowerLeft:
                    gridAlignX = 0;
                    x = rectTransform.rect.width * (gridAlignX - rectTransform.pivot.x) + padding.left;
                    break;
                case TextAnchor.UpperCenter:
                case TextAnchor.MiddleCenter:
                case TextAnchor.LowerCenter:
                    gridAlignX = 0.5f;
                    x = rectTransform.rect.width * (gridAlignX - rectTransform.pivot.x);
                    break;
                case TextAnchor.UpperRight:
                case TextAnchor.MiddleRight:
                case TextAnchor.LowerRight:
                    gridAlignX = 1f;
                    x = rectTransform.rect.width * (gridAlignX - rectTransform.pivot.x) - padding.right;
                    break;
            }

            // gridAlignY is only the vertical fraction (1 upper, 0.5 middle, 0 lower). Stacking
            // always starts at the top, and this value only drives the later shift.
            switch (childAlignment)
            {
                case TextAnchor.UpperLeft:
                case TextAnchor.UpperCenter:
                case TextAnchor.UpperRight:
                    gridAlignY = 1f;
                    break;
                case TextAnchor.MiddleLeft:
                case TextAnchor.MiddleCenter:
                case TextAnchor.MiddleRight:
                    gridAlignY = 0.5f;
                    break;
                case TextAnchor.LowerLeft:
                case TextAnchor.LowerCenter:
                case TextAnchor.LowerRight:
                    gridAlignY = 0f;
                    break;
            }

            float offsetY = y;
            // With no placed children this stays at minus spacing.
            float groupHeight = -spacing;

            List<RectTransform> targetList = new List<RectTransform>();
            for (int i = 0; i < rectTransform.childCount; ++i)
            {
                // Children without a RectTransform become null through the as-cast and are
                // skipped.
                var child = rectTransform.GetChild(i) as RectTransform;
                if (child == null)
                    continue;
                
                if (excludeDeactivatedObject && child.GetActiveSelf() == false)
                    continue;
                
                var childWidth = child.rect.width;
                var childHeight = child.rect.height;
                // xOffset moves the child's pivot so that the child's own edge at gridAlignX sits
                // on x. Example: left alignment, width 100 and pivot.x 0.5 give xOffset 50, which
                // puts the child's left edge on x. yOffset likewise puts the child's top edge on
                // offsetY.
                var xOffset = childWidth * (child.pivot.x - gridAlignX);
                var yOffset = childHeight * (1f - child.pivot.y);
                child.transform.localPosition = new Vector3(x + xOffset, offsetY - yOffset, child.transform.localPosition.z);
                // Moves the cursor down past this child and one gap, ready for the next child.
                offsetY -= (childHeight + spacing);
                groupHeight += childHeight + spacing;

                // Only children placed in this pass are collected, so the later shift never
                // touches skipped children.
                targetList.Add(child);
            }

            var parentHeight = rectTransform.rect.height;

            if (updateVerticalFit)
            {
                UpdateVerticalFit(groupHeight);
            }
            else
            {
                // Upper alignment needs no shift because stacking already began at the top inner
                // edge.
                if (gridAlignY < 1f)
                {
                    if (isLockdBound)
                    {
                        if (groupHeight <= parentHeight)
                        {
                            UpdateVerticalLineAlign(targetList, groupHeight, parentHeight, 1f - gridAlignY);
                        }   
                    }
                    else
                    {
                        UpdateVerticalLineAlign(targetList, groupHeight, parentHeight, 1f - gridAlignY);
                    }
                }
            }
        }

        /// <summary>
        /// Lowers the placed children by the unused inner height times dirY, where dirY = 1 -
        /// gridAlignY (0.5 for middle, 1 for lower). Example: parent 200, top and bottom padding 10
        /// each, and stack 100 leave 80 free. Middle alignment moves the children 40 down and lower
        /// alignment moves them 80 down. A stack taller than the inner space makes the offset
        /// negative and moves the children up.
        /// </summary>
        private void UpdateVerticalLineAlign(List<RectTransform> list, float groupHeight, float parentHeight, float dirY)
        {
            var offsetHeight = (parentHeight - padding.top - padding.bottom - groupHeight) * dirY;
            foreach (var target in list)
            {
                // The new y is the child's current y minus offsetHeight, so this runs after
                // placement and must not run twice per pass.
                target.localPosition = target.localPosition.OverrideY(target.localPosition.y - offsetHeight);
            }
        }

        private void UpdateVerticalFit(float groupHeight)
        {
            // Writes sizeDelta.y, which equals the height only when the vertical anchors coincide.
            // With no placed children the result is top plus bottom padding minus spacing.
            rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, groupHeight + padding.top + padding.bottom);
        }

        /// <summary>
        /// Inspector condition for isLockdBound: the lock is only offered when the height is not
        /// auto-fitted.
        /// </summary>
        private bool EnableIf_isLockBound()
        {
            return updateVerticalFit == false;
        }

        /// <summary>
        /// Reruns the whole placement pass whenever the vertical layout step is requested.
        /// </summary>
        public override void SetLayoutVertical()
        {
            UpdateChildAlign();
        }
    }
}
