/*
 * Shears a UI graphic's mesh: every vertex's x moves by its y times Horizontal, and its y moves by
 * its x times Vertical, in the graphic's local space. Example: with Horizontal 0.325, a vertex at
 * y 100 shifts 32.5 in x, while a vertex at y 0 stays put.
 */
using System.Collections.Generic;
using Sirenix.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI
{
    [ExecuteInEditMode]
    [AddComponentMenu("UI/Skew Effect")]
    [DisallowMultipleComponent, RequireComponent(typeof(RectTransform))]
    public class SkewEffect : BaseMeshEffect
    {
        public float Vertical;
        public float Horizontal = 0.325f;
        
        /// <summary>
        /// Reused across rebuilds to avoid allocating a new list each time.
        /// </summary>
        private List<UIVertex> verts = new List<UIVertex>();
        
        public override void ModifyMesh(VertexHelper vh)
        {
            if (IsActive() == false)
                return;

            vh.GetUIVertexStream(verts);
            for (int i = 0; i < verts.Count; i++)
            {
                UIVertex temp = verts[i];
                // Both shears read the unmodified verts[i], so the y shift uses the original x
                // rather than the already skewed one.
                temp.position.x += verts[i].position.y * Horizontal;
                temp.position.y += verts[i].position.x * Vertical;
                verts[i] = temp;
            }
            
            // GetUIVertexStream returns a triangle list, so the mesh is rebuilt from it as
            // triangles.
            vh.Clear();
            vh.AddUIVertexTriangleStream(verts);
        }
    }

}
