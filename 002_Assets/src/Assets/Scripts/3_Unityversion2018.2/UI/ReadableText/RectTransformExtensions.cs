using UnityEngine;

public static class RectTransformEx
{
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
}
