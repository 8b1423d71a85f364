/*
 * Extension helpers for RectTransform that set its final size under its anchors or move its pivot
 * in place.
 */
using UnityEngine;

public static class RectTransformEx
{
    /// <summary>
    /// sizeDelta is the size beyond the anchor span. With a parent 800 wide and anchors from 0.25
    /// to 0.75, a target width of 300 gives 300 - 400 = -100. With no RectTransform parent, the
    /// span counts as zero.
    /// </summary>
    public static void SetSizeWithCurrentAnchors(this RectTransform rectTransform, Vector2 size)
    {
        var parent = rectTransform.parent as RectTransform;
        var parentSize = parent ? parent.rect.size : Vector2.zero;
        
        var anchorMax = rectTransform.anchorMax;
        var anchorMin = rectTransform.anchorMin;
        
        var nextSizeDelta = rectTransform.sizeDelta;
        nextSizeDelta.x = size.x - (parentSize.x * (anchorMax.x - anchorMin.x));
        nextSizeDelta.y = size.y - (parentSize.y * (anchorMax.y - anchorMin.y));
        rectTransform.sizeDelta = nextSizeDelta;
    }

    // 화면 위 자리는 그대로 두고 피벗만 바꾼다
    public static void SetPivot(this RectTransform rectTransform, Vector2 pivot)
    {
        var size = rectTransform.rect.size;
        var deltaPivot = rectTransform.pivot - pivot;
        rectTransform.pivot = pivot;
        // Moving the pivot x from 0.5 to 0 on a rect 200 wide shifts it left by 100.
        rectTransform.localPosition -= new Vector3(deltaPivot.x * size.x, deltaPivot.y * size.y);
    }
}
