/*
 * Wraps the hidden child's RectTransform, MeshFilter and CanvasRenderer, fetching or adding each
 * one on every access. It also exposes the renderer's first material slot.
 */
using Melvezo;
using UnityEngine;

namespace ClientMV.Presentation
{
    [ExecuteInEditMode, AddComponentMenu(""), RequireComponent(typeof(RectTransform), typeof(MeshFilter), typeof(CanvasRenderer))]
    public class CanvasDepthMapMeshImpl : MonoBehaviour
    {
        public RectTransform RectTransform => this.GetOrAddComponent<RectTransform>();
        public MeshFilter MeshFilter => this.GetOrAddComponent<MeshFilter>();
        public CanvasRenderer MeshRenderer => this.GetOrAddComponent<CanvasRenderer>();

        public Material Material
        {
            get => MeshRenderer.GetMaterial();
            set
            {
                // SetMaterial on slot 0 needs at least one slot, so a renderer with none is grown
                // to one first.
                if (MeshRenderer.materialCount <= 0)
                {
                    MeshRenderer.materialCount = 1;
                }
                MeshRenderer.SetMaterial(value, 0);
            }
        }
    }
}
