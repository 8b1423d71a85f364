/*
 * Moves this UI element along one axis so that it follows a ScrollRect's normalized scroll
 * position. Each LateUpdate reads the horizontal position, or the vertical one when horizontal
 * scrolling is off, and clamps it to 0..1 if isClamped is set. When that value differs from the
 * cached one, the element is placed across the span by which the canvas is larger than the
 * element. Awake caches both rects and runs one update at once.
 */
namespace ClientMV.UI
{
    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.EventSystems;
    using Melvezo;

    public class BackgroundScroll : UIBehaviour
    {
        [SerializeField]
        ScrollRect scrollRect;

        [SerializeField]
        bool isReverse;

        [SerializeField]
        bool isClamped;

        /// <summary>
        /// Last applied position, starting at 0, so a first reading of exactly 0 counts as
        /// unchanged and leaves the authored position in place.
        /// </summary>
        float normalizedPosition;

        RectTransform canvasRectTransform;
        RectTransform rectTransform;

        protected override void Awake()
        {
            base.Awake();
            // The first Canvas found under the root supplies the full width or height that the
            // element slides across.
            this.canvasRectTransform = transform.root.GetComponentInChildren<Canvas>().GetComponent<RectTransform>();
            this.rectTransform = GetComponent<RectTransform>();

            // Runs one update straight away so the element is placed before the first frame.
            LateUpdate();
        }

        void LateUpdate()
        {
            if (scrollRect == null)
                return;

            // Horizontal takes priority, and the return below means vertical is ignored when both
            // axes are enabled.
            if (this.scrollRect.horizontal)
            {
                // Without clamping, overscroll values below 0 or above 1 move the element past its
                // end positions.
                float normalizedPosition = !isClamped ? this.scrollRect.horizontalNormalizedPosition :
                    Mathf.Clamp(this.scrollRect.horizontalNormalizedPosition, 0, 1);

                if (this.normalizedPosition != normalizedPosition)
                {
                    this.normalizedPosition = normalizedPosition;

                    var canvasRect = this.canvasRectTransform.rect;
                    // Example: canvas 1200 and element 800 give 400; without isReverse, x = 200 -
                    // 400 * (1 - p), so p=0 gives -200 and p=1 gives 200; isReverse swaps the
                    // ends.
                    var srollWidth = canvasRect.width - this.rectTransform.rect.width;
                    var localPos = this.transform.localPosition;
                    if (isReverse)
                        localPos.x = (srollWidth * 0.5f) - srollWidth * normalizedPosition;
                    else
                        localPos.x = (srollWidth * 0.5f) - srollWidth * (1f - normalizedPosition);

                    this.transform.localPosition = localPos;
                }

                return;
            }
            else if (this.scrollRect.vertical)
            {
                float normalizedPosition = !isClamped ? this.scrollRect.verticalNormalizedPosition :
                    Mathf.Clamp(this.scrollRect.verticalNormalizedPosition, 0, 1);

                if (this.normalizedPosition != normalizedPosition)
                {
                    this.normalizedPosition = normalizedPosition;

                    var canvasRect = this.canvasRectTransform.rect;
                    // Same formula as the horizontal branch, applied to height and y.
                    var srollHeight = canvasRect.height - this.rectTransform.rect.height;
                    var localPos = this.transform.localPosition;

                    if (isReverse)
                        localPos.y = (srollHeight * 0.5f) - srollHeight * normalizedPosition;
                    else
                        localPos.y = (srollHeight * 0.5f) - srollHeight * (1f - normalizedPosition);

                    this.transform.localPosition = localPos;
                }
            }
        }
    }
}
