/*
 * Passes this object's RectTransform and a target size to a FitterForHeight, either on enable when
 * doFitOnEnable is set or on demand through DoFit. The target is the parent's rect size, falling
 * back to this rect's own size when there is no parent RectTransform. Initialization caches the
 * RectTransform and runs lazily if DoFit comes before Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;
using Melvezo;

[RequireComponent(typeof(RectTransform))]
[DisallowMultipleComponent]
public partial class ScaleFitterForHeight : MonoBehaviour
{
    [ReadOnly] public RectTransform rectTransform;
    [FoldoutGroup("Default")] public bool doFitOnEnable = true;
    [FoldoutGroup("Default")] public bool doWidthFit = false;
    [FoldoutGroup("Default")] public FitterForHeight fitter;

    void Awake()
    {
        Initialize();
    }

    private void OnEnable()
    {
        if (doFitOnEnable)
        {
            DoFit(doWidthFit);
        }
    }

    [Button("TEST")]
    public void DoFit(bool doWidthFit)
    {
        if (isInitialized == false)
        {
            Initialize();
        }

        var parentRectTransform = (transform.parent) ?
                                  transform.parent.GetComponent<RectTransform>() :
                                  null;

        var targetSize = (parentRectTransform) ?
                         parentRectTransform.rect.size :
                         rectTransform.rect.size;
        // A near-zero target height is replaced, so a parent of (400, 0) becomes (400, this rect's
        // height).
        targetSize = (targetSize.y.Approximately(0f)) ? targetSize.OverrideY(rectTransform.rect.height) : targetSize;
        Debug.Log($"타겟사이즈 : {targetSize}");

        fitter.DoFit(rectTransform, targetSize, doWidthFit);
    }

    void Initialize()
    {
        rectTransform = GetComponent<RectTransform>();

        isInitialized = true;
    }
}
