/*
 * Stretches a RectTransform across its parent, and when cover mode is on and an enabled ancestor
 * NotchSupport exists, pushes its edges outward by that component's scaled margins. Start and the
 * ForceHorizontal setter both go through Refresh, which rebuilds the whole layout each time. In
 * the notch branch the rect's properties are marked as driven, so the Inspector cannot edit them.
 */
using Melvezo;
using UnityEngine;

namespace ClientMV.UI
{
    [ExecuteInEditMode]
    public partial class NotchSupportHelper : MonoBehaviour
    {
        public bool ForceHorizontal
        {
            get { return forceHorizontal; }
            set
            {
                forceHorizontal = value;
                // Reapplies the layout at once so the new setting takes effect without another
                // Refresh call.
                Refresh();
            }
        }

        private RectTransform rectTransform
        {
            get
            {
                if (rectTm == null)
                {
                    rectTm = GetComponent<RectTransform>();
                }
                return rectTm;
            }
        }

        [UnityHandler]
        void Start()
        {
            Refresh();
        }

        public void Refresh()
        {
            UpdateCoverMode();
        }

        private void UpdateCoverMode()
        {
            if (useCover)
            {
                var notchSupport = (rectTransform).GetComponentInParent<NotchSupport>();
                if (notchSupport != null && NotchSupport.Enabled)
                {
                    // Releases properties driven by an earlier refresh before claiming them again.
                    tracker.Clear();
                    tracker = new DrivenRectTransformTracker();
                    tracker.Add(this, rectTransform, DrivenTransformProperties.All);

                    rectTransform.anchorMax = Vector2.one;
                    rectTransform.anchorMin = Vector2.zero;
                    rectTransform.anchoredPosition3D = Vector3.zero;
                    rectTransform.pivot = Vector2.one * 0.5f;
                    rectTransform.sizeDelta = Vector2.zero;
                    // A negative offsetMin and a positive offsetMax grow the rect past its parent.
                    // For example, MarginRight 40, MarginBottom 20, ratio 0.5, left 10 and bottom
                    // 0 give offsetMin (-10, -10).
                    rectTransform.offsetMin = -new Vector2(notchSupport.MarginRight, notchSupport.MarginBottom) * notchSupport.MarginRatio + new Vector2(left, bottom);
                    rectTransform.offsetMax = new Vector2(notchSupport.MarginLeft, notchSupport.MarginTop) * notchSupport.MarginRatio + new Vector2(right, top);

                    if (forceHorizontal)
                    {
                        // rectTm is already filled by the rectTransform getter above. Swapping
                        // width and height turns, say, 1080×1920 into 1920×1080.
                        var rect = rectTm.rect;
                        rectTm.SetSizeWithCurrentAnchors(new Vector2(rect.height, rect.width));
                    }

                    return;
                }
            }

            // Outside cover mode the properties are released for editing but still reset to a
            // plain stretch, inset by left, bottom, right and top.
            tracker.Clear();

            rectTransform.anchorMax = Vector2.one;
            rectTransform.anchorMin = Vector2.zero;
            rectTransform.anchoredPosition3D = Vector3.zero;
            rectTransform.pivot = Vector2.one * 0.5f;
            rectTransform.sizeDelta = Vector2.zero;
            rectTransform.offsetMin = new Vector2(left, bottom);
            rectTransform.offsetMax = new Vector2(right, top);

            if (forceHorizontal)
            {
                var rect = rectTm.rect;
                rectTm.SetSizeWithCurrentAnchors(new Vector2(rect.height, rect.width));
            }
        }
    }
}
