/*
 * Places child RectTransforms in a single left-to-right row with no wrapping. The inherited
 * childAlignment sets the vertical placement and, when it is not a left alignment, a horizontal
 * shift of the whole row. The row's width is then either written into the rect's width with
 * padding, or used to offset the children by the leftover width, and the offset can be limited to
 * rows that fit. Arrangement runs on each horizontal layout pass and on the base class's refresh
 * triggers.
 */
using System.Collections.Generic;
using Melvezo;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI.MVLayoutGroup {
public class MVHorizontalLayoutGroup : MVLayoutGroup {
    [SerializeField] private float spacing;
    [SerializeField, LabelText("정렬 후 가로 길이 조정")]
    private bool updateHorizontalFit;
    /// <summary>
    /// Odin enables this only while updateHorizontalFit is off; when set, a row wider than the rect
    /// keeps its left-aligned positions instead of being shifted.
    /// </summary>
    [SerializeField, LabelText("헤드 안쪽으로 고정"), EnableIf("EnableIf_isLockBound")]
    private bool isLockdBound;
    [SerializeField, LabelText("Active꺼진 객체 제외")]
    private bool excludeDeactivatedObject = true;

    protected override void UpdateChildAlign () {
    float startX = rectTransform.rect.width * -rectTransform.pivot.x + padding.left;
    float startY = 0;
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

    // startY is the row's reference line: top edge minus top padding, vertical middle without
    // padding, or bottom edge plus bottom padding. upperSpace below then puts each child's top,
    // centre or bottom on that line.
    switch (childAlignment) {
        case TextAnchor.UpperLeft:
        case TextAnchor.UpperCenter:
        case TextAnchor.UpperRight:
            dirY = 1f;
            startY = rectTransform.rect.height * (1 - rectTransform.pivot.y) - padding.top;
            break;

        case TextAnchor.MiddleLeft:
        case TextAnchor.MiddleCenter:
        case TextAnchor.MiddleRight:
            dirY = 0.5f;
            startY = rectTransform.rect.height * (0.5f - rectTransform.pivot.y);
            break;

        case TextAnchor.LowerLeft:
        case TextAnchor.LowerCenter:
        case TextAnchor.LowerRight:
            dirY = 0f;
            startY = rectTransform.rect.height * (0f - rectTransform.pivot.y) + padding.bottom;
            break;
    }

    float x = startX;
    float y = startY;

    // This ends as the children's widths plus the spacings between them; widths 30 and 50 with
    // spacing 10 give -10+40+60 = 90.
    float horizontalRemainingSpace = -spacing;

    List<RectTransform> lineRectTransforms = new List<RectTransform>();
    for (int i = 0; i < rectTransform.childCount; i++) {
            var child = rectTransform.GetChild(i) as RectTransform;
        if (child == null) continue;
        if(excludeDeactivatedObject && !child.GetActiveSelf()) continue;

        var childWidth = child.rect.width;
        var childHeight = child.rect.height;
        var leftSpace = childWidth * child.pivot.x;
        var upperSpace = childHeight * (child.pivot.y - dirY);

        child.transform.localPosition = new Vector3(x + leftSpace, y + upperSpace, child.transform.localPosition.z);
        x = x + childWidth + spacing;
            horizontalRemainingSpace = horizontalRemainingSpace + childWidth + spacing;

            lineRectTransforms.Add(child);
    }

        var parentWidth = rectTransform.rect.width;
        var totalWidth = horizontalRemainingSpace;

        // Fitting the width takes precedence over alignment, and left alignment needs no shift.
        if (updateHorizontalFit)  UpdateHorizontalFit(totalWidth);
        else if (dirX > 0) {
            // The lock compares the row with the full width, without subtracting padding.
            if (!isLockdBound || totalWidth <= parentWidth) UpdateHorizontalLineAlign(lineRectTransforms, totalWidth, parentWidth, dirX);
        }
}
private void UpdateHorizontalLineAlign (List<RectTransform> list, float groupWidth, float parentWidth, float dirX) {
        // A row wider than the inner width gives a negative dist and moves left; an inner width of
        // 100, a row of 120 and centre alignment shift each child by -10.
        var dist = (parentWidth - padding.left - padding.right - groupWidth) * dirX;
    foreach (var rectTransform in list) {
            rectTransform.localPosition = rectTransform.localPosition.OverrideX(rectTransform.localPosition.x + dist);
    }
}
    private void UpdateHorizontalFit (float groupWidth) {
        rectTransform.sizeDelta = new Vector2(groupWidth + padding.left + padding.right, rectTransform.sizeDelta.y);
    }

    private bool EnableIf_isLockBound () {
        return !updateHorizontalFit;
    }

    public override void SetLayoutHorizontal () {
       UpdateChildAlign();
    }
}
}
