/*
 * Replaces a Simple image's mesh with one quad whose four corners each get their own colour, and
 * the renderer blends these into a gradient across the rect. Image types other than Simple keep
 * their mesh unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI
{
	[RequireComponent(typeof(Image))]
	[ExecuteInEditMode]
	public class GradientQuad : BaseMeshEffect
	{
		private Image image;
		private RectTransform rectTransform;

		public Color BottomLeft = Color.white;
		public Color TopLeft = Color.white;
		public Color TopRight = Color.white;
		public Color BottomRight = Color.white;

		protected override void OnEnable()
		{
			base.OnEnable();
			this.image = base.gameObject.GetComponent<Image>();
			this.rectTransform = base.gameObject.GetComponent<RectTransform>();
		}

		public override void ModifyMesh(VertexHelper vh)
		{
			if (!this.IsActive())
			{
				return;
			}

			if (image.type != Image.Type.Simple)
			{
				return;
			}

			// Clearing first means initialVertexCount is 0, so the indices below are 0 to 3.
			vh.Clear();
			var initialVertexCount = vh.currentVertCount;

			var rectCoords = new Vector3[4];
			// GetLocalCorners returns bottom-left, top-left, top-right, bottom-right, matching the
			// colours and UVs assigned in order.
			this.rectTransform.GetLocalCorners(rectCoords);

			vh.AddVert(rectCoords[0], this.BottomLeft, new Vector2(0f, 0f));
			vh.AddVert(rectCoords[1], this.TopLeft, new Vector2(0f, 1f));
			vh.AddVert(rectCoords[2], this.TopRight, new Vector2(1f, 1f));
			vh.AddVert(rectCoords[3], this.BottomRight, new Vector2(1f, 0f));

			// The two triangles 0-1-2 and 2-3-0 together cover the quad.
			vh.AddTriangle(initialVertexCount, initialVertexCount + 1, initialVertexCount + 2);
			vh.AddTriangle(initialVertexCount + 2, initialVertexCount + 3, initialVertexCount);
		}
	}
}
