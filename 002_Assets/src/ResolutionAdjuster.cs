/*
 * Scales this RectTransform uniformly so it covers the root canvas, recomputing on Start and each
 * time it is enabled.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
/// <summary>
/// 화면 비율이 변할 때 루트 영역을 덮도록 확대하는 클래스
/// </summary>
public partial class ResolutionAdjuster : MonoBehaviour
{
    /// <summary>
    /// 덮어야 할 루트 영역: 최상위 캔버스의 RectTransform
    /// </summary>
    private RectTransform RootRect
    {
        get
        {
            var canvas = GetComponentInParent<Canvas>();
            // Without a parent canvas this is null, and AdjustRectScale then does nothing.
            return canvas == null ? null : canvas.rootCanvas.transform as RectTransform;
        }
    }

    private void Start()
    {
        AdjustRectScale();
    }

    private void OnEnable()
    {
        AdjustRectScale();
    }

    private void AdjustRectScale()
    {
        if (RootRect == null)
        {
            return;
        }

        var selfRectTransform = transform.GetComponent<RectTransform>();

        var rootSize = RootRect.rect.size;

        var scaleWidthRatio = rootSize.x / selfRectTransform.rect.size.x;
        var scaleHeightRatio = rootSize.y / selfRectTransform.rect.size.y;
        // The larger ratio is used so both sides cover the root and the other side overflows. A
        // 1920x1080 root over a 1600x1000 rect gives 1.2 and 1.08, so the scale is 1.2.
        selfRectTransform.localScale = scaleWidthRatio > scaleHeightRatio ? Vector3.one * scaleWidthRatio : Vector3.one * scaleHeightRatio;
    }
}
