using UnityEngine;

/// <summary>
/// 대상 크기의 높이에 맞춰 RectTransform 의 스케일을 정합니다. doWidthFit 이면 너비도 넘치지 않도록 두 비율 중 작은 쪽을 씁니다.
/// </summary>
[System.Serializable]
public class FitterForHeight
{
    public void DoFit(RectTransform rectTransform, Vector2 targetSize, bool doWidthFit)
    {
        var size = rectTransform.rect.size;
        if (size.y <= 0f)
            return;

        float scale = targetSize.y / size.y;
        if (doWidthFit && size.x > 0f)
            scale = Mathf.Min(scale, targetSize.x / size.x);

        rectTransform.localScale = new Vector3(scale, scale, rectTransform.localScale.z);
    }
}
