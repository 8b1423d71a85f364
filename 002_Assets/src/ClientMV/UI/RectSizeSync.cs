/*
 * Resizes this RectTransform to follow another GameObject's rect size on each chosen axis, plus a
 * margin. Resizing is driven by the target Graphic's dirty-vertices callback, so it happens when
 * the target's mesh is marked dirty. A target without a Graphic gets a RectSizeSyncDirtyTarget
 * added only to supply that callback, and the helper is destroyed again on disable. UpdateSize
 * caches the last target size and skips repeats.
 */
using System;
using Melvezo;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ClientMV.UI
{
    public class RectSizeSync : UIBehaviour
    {
        /// <summary>
        /// Must be assigned while this component is enabled, because OnEnable and OnDisable call
        /// GetComponent on it directly.
        /// </summary>
        [SerializeField, OnValueChanged("OnChangedTarget", false)]
        private GameObject target;
        [SerializeField, HorizontalGroup("horizontal"), OnValueChanged("OnChangedValue", false), LabelText("Horizontal")]
        private bool horizontalFit;
        [SerializeField, HorizontalGroup("vertical"), OnValueChanged("OnChangedValue", false), LabelText("Vertical")]
        private bool verticalFit;
        /// <summary>
        /// Pixels added to the target's width when horizontalFit is on. A negative value makes this
        /// rect narrower than the target.
        /// </summary>
        [SerializeField, HorizontalGroup("horizontal"), OnValueChanged("OnChangedValue", false), LabelText("Margin")]
        private int horizontalMargin;
        [SerializeField, HorizontalGroup("vertical"), OnValueChanged("OnChangedValue", false), LabelText("Margin")]
        private int verticalMargin;
        
        /// <summary>
        /// Nullable so the first UpdateSize always runs: a Vector2 never equals a null Vector2?.
        /// </summary>
        private Vector2? targetPrevSize;
        /// <summary>
        /// The helper graphic added by this component, kept so OnDisable can destroy exactly that
        /// instance.
        /// </summary>
        private Graphic targetRaycastTarget;
        private RectTransform targetRectTransform;
        private RectTransform rectTransform;
        
        /// <summary>
        /// A Graphic that draws nothing (its mesh is always cleared). It exists so a target with no
        /// Graphic still raises dirty-vertices callbacks, and GizmoColor is fully transparent.
        /// </summary>
        public class RectSizeSyncDirtyTarget : Graphic
        {
            private CanvasGroup canvasGroup;
            
            public Color GizmoColor = new Color(0, 1, 0, 0f); // 색상 설정

            protected override void Awake()
            {
                base.Awake();
                canvasGroup = GetComponent<CanvasGroup>();
            }

            protected override void OnPopulateMesh(VertexHelper vh)
            {
                vh.Clear();
            }

            /// <summary>
            /// Material dirtying is forwarded only when a CanvasGroup was found on Awake. The
            /// lookup is not repeated later.
            /// </summary>
            public override void SetMaterialDirty()
            {
                if (canvasGroup == null)
                    return;
                
                base.SetMaterialDirty();
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            
            // Hooks an existing Graphic, or else adds the helper with raycasting off so the
            // invisible helper never intercepts pointer input.
            var targetGraphic = target.GetComponent<Graphic>();
            if (targetGraphic == null)
            {
                targetRaycastTarget = target.AddComponent<RectSizeSyncDirtyTarget>();
                targetRaycastTarget.raycastTarget = false;
                targetRaycastTarget.RegisterDirtyVerticesCallback(UpdateSize);
            }
            else
            {
                targetGraphic.RegisterDirtyVerticesCallback(UpdateSize);
            }
            
            // Syncs once right away rather than waiting for the target's first rebuild.
            UpdateSize();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            
            // Reverses OnEnable: the added helper is destroyed, or the callback is unregistered
            // from the target's own Graphic.
            var targetGraphic = target.GetComponent<Graphic>();
            if (targetGraphic == null)
            {
                if (targetRaycastTarget != null)
                {
                    Destroy(targetRaycastTarget);
                    targetRaycastTarget = null;
                }
            }
            else
            {
                targetGraphic.UnregisterDirtyVerticesCallback(UpdateSize);
            }
        }

        private void UpdateSize()
        {
            if (target == null)
                return;

            // Both RectTransforms are looked up on first use and cached afterwards.
            if (targetRectTransform == null)
            {
                targetRectTransform = target.GetComponent<RectTransform>();
            }
            if (rectTransform == null)
            {
                rectTransform = GetComponent<RectTransform>();
            }

            var size = targetRectTransform.rect.size;
            // Returns early while the target size is unchanged.
            if (size.Equals(targetPrevSize))
                return;

            targetPrevSize = size;
            // Axes that are not fitted keep this rect's current size. Example: target 120x40 with
            // only horizontalFit on and margin 20 gives width 140 and an unchanged height.
            var gridSize = rectTransform.rect.size;
            if (horizontalFit)
            {
                gridSize.x = size.x + horizontalMargin;
            }
            if (verticalFit)
            {
                gridSize.y = size.y + verticalMargin;
            }
            
            rectTransform.SetSizeWithCurrentAnchors(gridSize);
        }
    }
}
