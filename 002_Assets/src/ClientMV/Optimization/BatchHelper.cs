/*
 * Computes, in this object's local space, the rectangle enclosing the MaskableGraphics beneath it
 * and stores it in overlapArea, which is shown in the inspector and read through OverlapArea.
 * Calculate runs from an inspector button and from Reset, then CalcRect walks the hierarchy
 * depth-first, visiting children before their parent.
 */
using System.Linq;
using Melvezo;
using IxmeZa;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;


namespace ClientMV.Optimization
{
    [DisallowMultipleComponent]
    public class BatchHelper : MonoBehaviour
    {
        [CustomValueDrawer("OnInspectRect")]
        [SerializeField]
        private Rect overlapArea = new Rect();

        public Rect OverlapArea { get { return overlapArea; }  }

        /// <summary>
        /// rect and first are passed by ref through the recursion, so the first graphic found seeds
        /// the rectangle and every later one can only widen it.
        /// </summary>
        private void CalcRect(Transform tm, ref Rect rect, ref bool first)
        {
            for (int i = tm.childCount - 1; i >= 0; i--)
            {
                CalcRect(tm.GetChild(i), ref rect, ref first);
            }

            var helper = tm.GetComponent<BatchHelper>();
            if (helper != null && helper != this)
            {
                // An object carrying another BatchHelper adds no graphic of its own, but its
                // children were already visited above, so their graphics still count.
                return;
            }

            var graphic = tm.GetComponent<MaskableGraphic>();
            if (graphic != null)
            {
                var tempRect = graphic.rectTransform.GetRectInOtherTransform(transform);
                if (first)
                {
                    rect = tempRect;
                    first = false;
                }
                else
                {
                    // Union of both rectangles; e.g. (0,0)-(10,10) with (5,-2)-(12,4) gives
                    // (0,-2)-(12,10).
                    rect = Rect.MinMaxRect(
                        Mathf.Min(rect.min.x, tempRect.min.x),
                        Mathf.Min(rect.min.y, tempRect.min.y),
                        Mathf.Max(rect.max.x, tempRect.max.x),
                        Mathf.Max(rect.max.y, tempRect.max.y)
                    );
                }
            }
        }

        [Button(ButtonSizes.Large)]
        private void Calculate()
        {
            // If no graphic is found, first stays true and overlapArea keeps its previous value.
            bool first = true;
            CalcRect(transform, ref overlapArea, ref first);
        }

        [UnityHandler]
        private void Reset()
        {
            Calculate();
        }
    }
}
