/*
 * A UI mesh effect that hands vertex building for its Graphic to a caller-supplied
 * ModifyMeshAction, passing the current Progress so transition shapes can be animated.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.Presentation
{
    [ExecuteInEditMode]
    public class SceneTransitionMesh : BaseMeshEffect
    {
        private float progress = 0.0f;

        /// <summary>
        /// Setting Progress marks the Graphic's vertices dirty, so ModifyMesh runs again with the
        /// new value.
        /// </summary>
        public float Progress
        {
            set
            {
                progress = value;
                SetVerticesDirty();
            }

            get
            {
                return progress;
            }
        }

        public Action<VertexHelper, RectTransform, float> ModifyMeshAction { get; set; }

        Image image;
        RectTransform rectTransform;

        private void SetVerticesDirty()
        {
            if (graphic != null)
            {
                graphic.SetVerticesDirty();
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            image = gameObject.GetComponent<Image>();
            rectTransform = gameObject.GetComponent<RectTransform>();

            SetVerticesDirty();
        }

        public override void ModifyMesh(VertexHelper vh)
        {
            if (IsActive() == false)
            {
                return;
            }

            // Sliced, tiled or filled Images keep their normal mesh; only Simple Images, or
            // graphics that are not Images, are replaced.
            if (image != null && image.type != Image.Type.Simple)
            {
                return;
            }

            if (ModifyMeshAction != null)
            {
                // The existing quads are cleared, so the action must emit the whole mesh itself.
                vh.Clear();
                ModifyMeshAction(vh, rectTransform, progress);
            }
        }
    }
}
