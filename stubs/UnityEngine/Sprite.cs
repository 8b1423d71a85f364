// Stands in for the Unity engine: UnityEngine.Sprite, an area of a texture with a pivot.
namespace UnityEngine
{
	public sealed class Sprite : Object
	{
		private Sprite()
		{
		}

		public Texture2D texture { get; private set; }

		public Rect rect { get; private set; }

		public Rect textureRect => rect;

		public Vector2 pivot { get; private set; }

		public float pixelsPerUnit { get; private set; }

		public Vector4 border { get; private set; }

		public bool packed => false;

		public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f));

		// Four corners of the sprite in units around the pivot, two triangles over them, and their texture coordinates.
		public Vector2[] vertices
		{
			get
			{
				Vector2 min = -pivot / pixelsPerUnit;
				Vector2 max = (rect.size - pivot) / pixelsPerUnit;
				return new[] { new Vector2(min.x, max.y), max, new Vector2(max.x, min.y), min };
			}
		}

		public ushort[] triangles => new ushort[] { 0, 1, 2, 2, 3, 0 };

		public Vector2[] uv
		{
			get
			{
				float w = texture != null && texture.width > 0 ? texture.width : 1f;
				float h = texture != null && texture.height > 0 ? texture.height : 1f;
				return new[] { new Vector2(rect.xMin / w, rect.yMax / h), new Vector2(rect.xMax / w, rect.yMax / h), new Vector2(rect.xMax / w, rect.yMin / h), new Vector2(rect.xMin / w, rect.yMin / h) };
			}
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);

		// pivot is given relative to the rect (0..1) and kept in pixels, as Unity does.
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			return new Sprite { texture = texture, rect = rect, pivot = Vector2.Scale(pivot, rect.size), pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "" };
		}
	}
}
