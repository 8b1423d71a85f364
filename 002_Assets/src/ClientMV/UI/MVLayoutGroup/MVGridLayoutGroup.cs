/*
 * Arranges child RectTransforms either in rows that wrap downward (Horizontal) or in columns that
 * wrap rightward (Vertical), following the inherited childAlignment. Both passes walk the children
 * in order and place each one against a running cursor. A new row or column starts when the next
 * child would overflow, and each finished row or column is shifted by a share of its leftover
 * space. With updateFit on, the rect's height (rows) or width (columns) is then set to the content
 * plus padding. Arrangement runs from each horizontal and vertical layout pass and, through the
 * base class, from its refresh triggers.
 */
using System.Collections.Generic;
using System.Linq;
using Melvezo;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI.MVLayoutGroup {
public class MVGridLayoutGroup : MVLayoutGroup {
    private enum AlignType {
        Horizontal,
        Vertical,
    }
    [SerializeField] private Vector2 spacing;
    /// <summary>
    /// The $ prefix makes Odin read the label from UpdateFitName, so the caption names height for
    /// rows and width for columns.
    /// </summary>
    [SerializeField, LabelText("$UpdateFitName")]
    private bool updateFit;
    [SerializeField, LabelText("정렬 방향"), EnumToggleButtons]
    private AlignType alignType;
    [SerializeField, LabelText("Active꺼진 객체 제외")]
    private bool excludeDeactivatedObject = true;

    protected override void UpdateChildAlign () {
        switch (alignType) {
            case AlignType.Horizontal:
                UpdateChildAlignByHorizontal();
                break;

            case AlignType.Vertical:
                UpdateChildAlignByVertical();
                break;
        }
    }

    /// <summary>
    /// 가로 정렬
    /// </summary>
    private void UpdateChildAlignByHorizontal () {
        float parentWidth = rectTransform.rect.width;
        float startX = rectTransform.rect.width * -rectTransform.pivot.x + padding.left;
        float startY = rectTransform.rect.height * (1 - rectTransform.pivot.y) - padding.top;
        float dirX = 0, dirY = 0;

        // dirX is the horizontal alignment fraction (0 left, 0.5 centre, 1 right) and sets how
        // much of a row's leftover width is added to each child.
        switch(childAlignment) {
            case TextAnchor.LowerLeft:
            case TextAnchor.MiddleLeft:
            case TextAnchor.UpperLeft:
                dirX = 0f;
                break;
        
            case TextAnchor.LowerCenter:
            case TextAnchor.MiddleCenter:
            case TextAnchor.UpperCenter:
                dirX = 0.5f;
                break;
        
            case TextAnchor.LowerRight:
            case TextAnchor.MiddleRight:
            case TextAnchor.UpperRight:
                dirX = 1f;
                break;
        }

        // dirY is the vertical fraction: 1 upper, 0.5 middle, 0 lower.
        switch (childAlignment) {
            case TextAnchor.UpperLeft:
            case TextAnchor.UpperCenter:
            case TextAnchor.UpperRight:
                dirY = 1f;
                break;

            case TextAnchor.MiddleLeft:
            case TextAnchor.MiddleCenter:
            case TextAnchor.MiddleRight:
                dirY = 0.5f;
                break;

            case TextAnchor.LowerLeft:
            case TextAnchor.LowerCenter:
            case TextAnchor.LowerRight:
                dirY = 0f;
                break;
        }

        float x = startX;
        float y = startY;

        // The sums start at minus one spacing, so adding child plus spacing for each child leaves
        // only the spacings between children; two 40-wide children with spacing 10 give groupWidth
        // -10+50+50 = 90.
        float horizontalRemainingSpace = -spacing.x;
        float totalHeight = -spacing.y;
        float groupWidth = -spacing.x;
        float groupHeight = -spacing.y;

        List<RectTransform> lineRectTransforms = new List<RectTransform>();
        for (int i = 0; i < rectTransform.childCount; i++) {
            var child = rectTransform.GetChild(i) as RectTransform;
            if (child == null) continue;
            if (excludeDeactivatedObject && !child.GetActiveSelf()) continue;

            //childalignment에 따라서 피벗이 변경됨
            var childWidth = child.rect.width;
            var childHeight = child.rect.height;
            var leftSpace = childWidth * child.pivot.x;
            // upperSpace offsets the pivot from the row's y line. For a child of height 20 with
            // pivot 0.5, Upper gives -10 so its top edge sits on y, Middle gives 0 so its centre
            // does, and Lower gives +10 so its bottom does.
            var upperSpace = childHeight * (child.pivot.y - dirY);

            // Wrap test: the row width with this child added is compared with the inner width. If
            // the first child of a row is already too wide, the wrap runs on an empty row, and
            // because groupHeight is then -spacing.y, neither y nor totalHeight moves.
            if (childWidth + spacing.x + groupWidth > parentWidth - padding.left - padding.right) {
                //넘어감
                UpdateHorizontalLineAlign(lineRectTransforms, groupWidth, parentWidth, dirX);

                x = startX;
                // The next row starts below this row's tallest child plus the vertical spacing.
                y = y - groupHeight - spacing.y;
                horizontalRemainingSpace = -spacing.x;
                totalHeight += groupHeight + spacing.y;
                groupWidth = -spacing.x;
                groupHeight = -spacing.y;

                lineRectTransforms.Clear();
            }

            child.transform.localPosition = new Vector3(x + leftSpace, y + upperSpace, child.transform.localPosition.z);

            x = x + childWidth + spacing.x;
            horizontalRemainingSpace = horizontalRemainingSpace + childWidth + spacing.x;
            groupWidth = groupWidth + childWidth + spacing.x;
            groupHeight = Mathf.Max(groupHeight, childHeight);
            lineRectTransforms.Add(child);
        }
        // No wrap follows the last row, so it is aligned and counted here. totalHeight ends as the
        // row heights plus the spacings between them: two 30-high rows with spacing 5 give
        // -5+35+35 = 65.
        UpdateHorizontalLineAlign(lineRectTransforms, groupWidth, parentWidth, dirX);
        totalHeight += groupHeight + spacing.y;

        if (updateFit) UpdateVerticalFit(totalHeight);
    }

    /// <summary>
    /// 세로 정렬
    /// </summary>
    private void UpdateChildAlignByVertical() {
        float parentHeight = rectTransform.rect.height;
        float startX = rectTransform.rect.width * -rectTransform.pivot.x + padding.left;
        float startY = rectTransform.rect.height * (1 - rectTransform.pivot.y) - padding.top;
        float dirX = 0, dirY = 0;

        switch(childAlignment) {
            case TextAnchor.LowerLeft:
            case TextAnchor.MiddleLeft:
            case TextAnchor.UpperLeft:
                dirX = 0f;
                break;
        
            case TextAnchor.LowerCenter:
            case TextAnchor.MiddleCenter:
            case TextAnchor.UpperCenter:
                dirX = 0.5f;
                break;
        
            case TextAnchor.LowerRight:
            case TextAnchor.MiddleRight:
            case TextAnchor.UpperRight:
                dirX = 1f;
                break;
        }

        switch (childAlignment) {
            case TextAnchor.UpperLeft:
            case TextAnchor.UpperCenter:
            case TextAnchor.UpperRight:
                dirY = 1f;
                break;

            case TextAnchor.MiddleLeft:
            case TextAnchor.MiddleCenter:
            case TextAnchor.MiddleRight:
                dirY = 0.5f;
                break;

            case TextAnchor.LowerLeft:
            case TextAnchor.LowerCenter:
            case TextAnchor.LowerRight:
                dirY = 0f;
                break;
        }

        float x = startX;
        float y = startY;

        float verticalspace = -spacing.y;
        // This starts at minus the horizontal spacing because it adds up column widths, not
        // heights, for UpdateHorizontalFit.
        float totalHeight = -spacing.x;
        float groupWidth = -spacing.x;
        float groupHeight = -spacing.y;

        List<RectTransform> lineRectTransforms = new List<RectTransform>();
        for (int i = 0; i < rectTransform.childCount; i++) {
            var child = rectTransform.GetChild(i) as RectTransform;
            if (child == null) continue;
            if (excludeDeactivatedObject && !child.GetActiveSelf()) continue;

            //childalignment에 따라서 피벗이 변경됨
            var childWidth = child.rect.width;
            var childHeight = child.rect.height;
            // leftSpace puts the child's left edge on x for left alignment, its centre for centre,
            // and its right edge for right.
            var leftSpace = childWidth * (child.pivot.x - dirX);
            var upperSpace = childHeight * (1 - child.pivot.y);

            // groupHeight holds the column's child heights plus the spacings between them, and
            // adding this child's height is compared with the whole rect height.
            if (childHeight + groupHeight > parentHeight) {
                //넘어감
                UpdateVerticalLineAlign(lineRectTransforms, groupHeight, parentHeight, 1f - dirY);

                // The next column starts right of this column's widest child plus the horizontal
                // spacing.
                x = x + groupWidth + spacing.x;
                y = startY;
                totalHeight = totalHeight + groupWidth + spacing.x;
                verticalspace = -spacing.y;
                
                groupWidth = -spacing.x;
                groupHeight = -spacing.y;

                lineRectTransforms.Clear();
            }

            child.transform.localPosition = new Vector3(x + leftSpace, y - upperSpace, child.transform.localPosition.z);

            y = y - childHeight - spacing.y;
            verticalspace = verticalspace + childHeight + spacing.y;

            groupWidth = Mathf.Max(groupWidth, childWidth);
            groupHeight = groupHeight + childHeight + spacing.y;
            lineRectTransforms.Add(child);
        }
        UpdateVerticalLineAlign(lineRectTransforms, groupHeight, parentHeight, 1f - dirY);
        totalHeight = totalHeight + groupWidth + spacing.x;

        if (updateFit) UpdateHorizontalFit(totalHeight);
    }

    /// <summary>
    /// 라인별 여백 정렬
    /// </summary>
    /// <param name="list">정렬할 오브젝트</param>
    private void UpdateHorizontalLineAlign (List<RectTransform> list, float groupWidth, float parentWidth, float dirX) {
        // Moves every child of the row by dirX times the unused inner width; an inner width of
        // 100, a row of 90 and centre alignment move each child 5 to the right.
        var dist = (parentWidth - padding.left - padding.right - groupWidth) * dirX;
        foreach (var rectTransform in list) {
            rectTransform.localPosition = rectTransform.localPosition.OverrideX(rectTransform.localPosition.x + dist);
        }
    }

    private void UpdateVerticalFit (float height) {
        rectTransform.sizeDelta = new Vector2(this.rectTransform.sizeDelta.x,
                                              height + padding.bottom + padding.top);
    }

    /// <summary>
    /// 라인별 여백 정렬
    /// </summary>
    /// <param name="list">정렬할 오브젝트</param>
    private void UpdateVerticalLineAlign (List<RectTransform> list, float groupHeight, float parentHeight, float dirY) {
        // The caller already passes the downward share, so the whole offset is subtracted from y.
        var dist = (parentHeight - groupHeight) * dirY;
        foreach (var rectTransform in list) {
            rectTransform.localPosition = rectTransform.localPosition.OverrideY(rectTransform.localPosition.y - dist);
        }
    }

    private void UpdateHorizontalFit (float groupWidth) {
        rectTransform.sizeDelta = new Vector2(groupWidth + padding.left + padding.right, rectTransform.sizeDelta.y);
    }

    private bool EnableIf_isLockBound () {
        return !updateFit;
    }

    private string UpdateFitName () {
        return alignType == AlignType.Horizontal ? "정렬 후 세로 길이 조정" : "정렬 후 가로 길이 조정";
    }

    private bool IsAvailableAlign () {
        switch (childAlignment) {
            case TextAnchor.UpperLeft:
                return true;

            case TextAnchor.UpperCenter:
            case TextAnchor.UpperRight:
                return alignType == AlignType.Horizontal;

            case TextAnchor.MiddleLeft:
            case TextAnchor.LowerLeft:
                return alignType == AlignType.Vertical;

            case TextAnchor.MiddleCenter:
            case TextAnchor.LowerCenter:
            case TextAnchor.MiddleRight:
            case TextAnchor.LowerRight:
                return false;

            default:
                return false;
        }
    }
    /// <summary>
    /// Both layout passes run the full arrangement, so one canvas rebuild arranges the children
    /// twice.
    /// </summary>
    public override void SetLayoutHorizontal () {
       UpdateChildAlign();
    }

    public override void SetLayoutVertical () {
       UpdateChildAlign();
    }
}
}
