// Stands in for the Unity engine: UnityEngine.UI.Shadow, adds a shifted, coloured copy of the Graphic's mesh under it.
using System.Collections.Generic;

namespace UnityEngine.UI
{
	public class Shadow : BaseMeshEffect
	{
		public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);

		/// <summary>
		/// Not clamped to ±600, unlike Unity's setter.
		/// </summary>
		public Vector2 effectDistance { get; set; } = new Vector2(1f, -1f);

		public bool useGraphicAlpha { get; set; } = true;

		public override void ModifyMesh(VertexHelper vh)
		{
			if (!IsActive())
			{
				return;
			}
			var stream = new List<UIVertex>();
			vh.GetUIVertexStream(stream);
			var output = new List<UIVertex>();
			foreach (UIVertex v in stream)
			{
				UIVertex shadow = v;
				shadow.position += (Vector3)effectDistance;
				Color32 c = effectColor;
				if (useGraphicAlpha)
				{
					c.a = (byte)(c.a * v.color.a / 255);
				}
				shadow.color = c;
				output.Add(shadow);
			}
			output.AddRange(stream);
			vh.AddUIVertexTriangleStream(output);
		}
	}
}
