/*
 * Measures the bounding rectangle of this graphic's generated vertices, then on a later Update
 * resizes and moves a target RectTransform to match it. ModifyMesh only records the bounds. Update
 * applies them when size or center differ, dropping and retaking the driven-properties lock around
 * the writes. While enabled, the target is reset to a stretch layout and all its properties are
 * marked driven.
 */
using UnityEngine;
using UnityEngine.UI;
using IxmeZa;
using Sirenix.Utilities;
using Melvezo;

namespace ClientMV.UI
{
    /// <summary>
    /// Vertexmesh 자동 Rect와 대상 Rect 어태치.
    /// </summary>
    public class UIElementSizeHelper : BaseMeshEffect
    {
        [SerializeField] private RectTransform targetRectTm;

        /// <summary>
        /// Null means no measurement is waiting. ModifyMesh sets it, and Update clears it once
        /// applied.
        /// </summary>
        private Rect? bounds;

        private DrivenRectTransformTracker tracker;
        
#region Lock/Unlock

        private void Lock()
        {
            if (targetRectTm == null)
                return;

            // A new tracker replaces the previous one and marks every RectTransform property of
            // the target as driven by this component.
            tracker = new DrivenRectTransformTracker();
            var driven = DrivenTransformProperties.All;
            tracker.Add(this, targetRectTm, driven);
        }

        private void Unlock() => tracker.Clear();

#endregion
        
        private void ResetTargetState()
        {
            if (targetRectTm != null)
            {
                targetRectTm.localPosition = Vector3.zero;
                targetRectTm.localRotation = Quaternion.identity;
                targetRectTm.localScale = Vector3.one;
                
                // Anchors spanning 0 to 1 with a zero sizeDelta make the target fill its parent
                // until Update assigns a measured size.
                targetRectTm.anchorMax = Vector2.one;
                targetRectTm.anchorMin = Vector2.zero;

                targetRectTm.anchoredPosition3D = Vector3.zero;
                targetRectTm.pivot = Vector2.one * 0.5f;
                targetRectTm.sizeDelta = Vector2.zero;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            ResetTargetState();
            Lock();
        }

        protected override void OnDisable()
        {
            Unlock();
            base.OnDisable();
        }

        public override void ModifyMesh(VertexHelper vh)
        {
            if (targetRectTm == null)
                return;

            var positions = vh.GetPositions();
            if (positions != null)
            {
                if (positions.Count == 0)
                    return;
                
                // Starts as a zero-size rect at the first vertex, with z dropped, and is grown by
                // ExpandTo for each later vertex. For example, vertices at (-50,-20) and (50,20)
                // give a 100x40 rect centered on the origin.
                var b = new Rect(positions[0], Vector2.zero);
                for (var i = 1; i < positions.Count; ++i)
                    b = b.ExpandTo(positions[i]);
                
                bounds = b;
            }
            else
            {
                // When no position list comes back, the vertex data is copied into a temporary
                // mesh and its vertices are measured instead.
                var mesh = new Mesh();
                vh.FillMesh(mesh);
                if (mesh.vertices.Length == 0)
                    return;
                
                var b = new Rect(mesh.vertices[0], Vector2.zero);
                for (var i = 1; i < mesh.vertices.Length; ++i)
                    b = b.ExpandTo(mesh.vertices[i]);
                
                bounds = b;
            }
        }
        
        private void Update()
        {
            if (bounds.HasValue == false || targetRectTm == null)
                return;

            if (targetRectTm.rect.size.Approximately(bounds.Value.size) == false || targetRectTm.rect.center.Approximately(bounds.Value.center) == false)
            {
                // The lock is dropped during the writes and restored after them. Bounds is then
                // cleared, so each mesh rebuild is applied at most once.
                Unlock();
                
                targetRectTm.SetSizeWithCurrentAnchors(bounds.Value.size);
                targetRectTm.localPosition = new Vector3(bounds.Value.center.x, bounds.Value.center.y, 0);

                Lock();

                bounds = null;
            }
        }
    }
}
