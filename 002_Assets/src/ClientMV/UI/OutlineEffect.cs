/*
 * Replaces a simple Image's rectangle with the sprite's own mesh, scaled and shifted to fill its
 * RectTransform, so the drawn shape follows the sprite's outline. Enabling or disabling the
 * component marks the vertices dirty so the graphic rebuilds with or without the effect.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI
{
	[DisallowMultipleComponent]
	public class SpriteOutlineMesh : BaseMeshEffect
	{
		public virtual void Refresh()
		{
			graphic.SetVerticesDirty();
		}

		public override void ModifyMesh(VertexHelper vh)
		{
			if (enabled == false)
			{
				return;
			}

			Image image = graphic as Image;
			if (image == null)
			{
				return;
			}

			if (image.sprite == null)
			{
				return;
			}

			if (image.type != Image.Type.Simple)
			{
				return;
			}

			// Only reached for an enabled Simple-type Image that has a sprite; in every other case
			// the default quad is kept.
			vh.Clear();

			Vector2[] vertices = image.sprite.vertices;
			Vector2[] uv = image.sprite.uv;
			ushort[] triangles = image.sprite.triangles;
			RectTransform rt = GetComponent<RectTransform>();

			// Example: sizeDelta 100x50 with pivot (0,0) gives offset (50,25); a centred pivot
			// gives zero.
			Vector2 offset = Vector2.Scale(Vector2.one * 0.5f - rt.pivot, rt.sizeDelta);
			Vector2 scaleVal = new Vector2(rt.sizeDelta.x / image.sprite.bounds.size.x, rt.sizeDelta.y / image.sprite.bounds.size.y);

			for (int i = 0; i < vertices.Length; i++)
			{
				vh.AddVert(Vector2.Scale(vertices[i], scaleVal) + offset, Color.white, uv[i]);
			}

			// Triangles arrive as index triples into the vertices added above.
			for (int i = 0; i < triangles.Length; i += 3)
			{
				vh.AddTriangle(triangles[i], triangles[i + 1], triangles[i + 2]);
			}
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			Refresh();
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			Refresh();
		}
	}
}
