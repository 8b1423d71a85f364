// Stands in for the Unity engine: UnityEngine.MaterialPropertyBlock, per-renderer shader values (kept; nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class MaterialPropertyBlock
	{
		private readonly Dictionary<string, object> properties = new Dictionary<string, object>();

		public void SetFloat(string name, float value) => properties[name] = value;

		public void SetFloat(int nameID, float value) => SetFloat(Shader.NameOf(nameID), value);

		public void SetColor(string name, Color value) => properties[name] = value;

		public void SetTexture(string name, Texture value) => properties[name] = value;

		public void SetVector(string name, Vector4 value) => properties[name] = value;

		public void Clear() => properties.Clear();
	}
}
