/*
 * Player hand inspector that holds a turn-and-phase flag and lazily creates a draw root. The root
 * is a new sibling that copies this object's local position, rotation and scale only when it is
 * first read.
 */
using SELRINOR.UI;
using UnityEngine;
using UnityEngine.EventSystems;

namespace SELRINOR.UI
{
    class MyPlayerHandInspector : UIBehaviour
    {
        public bool IsMyTurnAndPhase { get; set; }

        private RectTransform handDrawRoot;
        public RectTransform HandDrawRoot
        {
            get
            {
                if (handDrawRoot == null)
                {
                    // Created once, so later changes to this object's transform are not copied to
                    // the root.
                    var go = new GameObject("HandDrawRoot", typeof(RectTransform));
                    var baseRect = gameObject.GetComponent<RectTransform>();
                    handDrawRoot = go.GetComponent<RectTransform>();
                    handDrawRoot.SetParent(baseRect.parent);
                    handDrawRoot.localPosition = baseRect.localPosition;
                    handDrawRoot.localRotation = baseRect.localRotation;
                    handDrawRoot.localScale = baseRect.localScale;
                }
                return handDrawRoot;
            }
        }
    }
}
