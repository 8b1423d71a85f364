/*
 * Represents one panel of a comic page. On Awake it creates a child black image through AddChild,
 * fully transparent and sized to the panel, and FadeIn and FadeOut tween that overlay's alpha to
 * reveal or dim the panel.
 */
using DG.Tweening;
using Melvezo;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.Cutscene
{
    /// <summary>
    /// 表示漫畫中的一格。
    /// </summary>
    public partial class ComicsCut : MonoBehaviour
    {
        public float Width => rectTransform.rect.width;
        public float Height => rectTransform.rect.height;
        public Vector3 Position => rectTransform.position;

        public void Awake()
        {
            rectTransform = GetComponent<RectTransform>();
            image = gameObject.AddChild("Fade").AddComponent<Image>();
            image.color = Color.black.OverrideAlpha(0);

            // Sizes the overlay from the panel rect as it is during Awake; the overlay is never
            // resized afterward.
            image.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Width);
            image.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Height);
        }

        public void FadeIn()
        {
            image.DOFade(0f, 0.3f);
        }

        public void FadeOut()
        {
            // At 0.8 alpha the panel stays faintly visible. FadeIn returns the overlay to zero
            // over the same 0.3 seconds.
            image.DOFade(0.8f, 0.3f);
        }
    }
}
