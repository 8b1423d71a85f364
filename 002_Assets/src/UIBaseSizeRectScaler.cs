/*
 * Keeps a target's world size equal to this rect's world size by scaling it per axis whenever this
 * rect's dimensions change.
 */
using Melvezo;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 기본값(캔버스 레이아웃에서 차지하는 크기)보다 작거나/크면 스케일을 축소/확대.
/// </summary>
[ExecuteInEditMode, RequireComponent(typeof(RectTransform))]
public class UIBaseSizeRectScaler : UIBehaviour
{
    #region Fields

    [SerializeField]
    private RectTransform scaleTarget;
    private RectTransform rectTransform;

    #endregion

    #region Methods

    protected override void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
    }

    protected override void OnRectTransformDimensionsChange()
    {
        if (scaleTarget != null)
        {
            ResizeTarget();
        }
    }

    private void ResizeTarget()
    {
        if (rectTransform == null)
        {
            rectTransform = GetComponent<RectTransform>();
        }

        var targetSize = Vector2.Scale(scaleTarget.rect.size, scaleTarget.lossyScale);
        var parentSize = Vector2.Scale(rectTransform.rect.size, rectTransform.lossyScale);
        // Example: this rect at 200×100 world units and a 100×100 target give (2,1,1), which is
        // multiplied into the target's current local scale. A zero-size target makes the division
        // produce infinity or NaN, and the result is applied only when IsValid accepts it.
        var scaleOffset = new Vector3(parentSize.x / targetSize.x, parentSize.y / targetSize.y, 1);

        if (scaleOffset.IsValid())
        {
            scaleTarget.localScale = Vector3.Scale(scaleTarget.localScale, scaleOffset);
        }
    }

    #endregion
}
