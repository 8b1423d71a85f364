// Stands in for the Unity engine: UnityEngine.Material, a shader with property values (kept; nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		private Dictionary<string, object> properties = new Dictionary<string, object>();
		private HashSet<string> keywords = new HashSet<string>();

		public Material(Shader shader)
		{
			this.shader = shader;
			name = shader != null ? shader.name : "";
		}

		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			CopyPropertiesFromMaterial(source);
		}

		public Shader shader { get; set; }

		/// <summary>
		/// This is fixed at one here; in Unity it is the number of passes in the material's shader.
		/// </summary>
		public int passCount => 1;

		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public void CopyPropertiesFromMaterial(Material mat)
		{
			properties = new Dictionary<string, object>(mat.properties);
			keywords = new HashSet<string>(mat.keywords);
		}

		/// <summary>
		/// Only properties set on this material count here, whereas Unity answers from the
		/// properties its shader declares.
		/// </summary>
		public bool HasProperty(string name) => properties.ContainsKey(name);

		public bool HasProperty(int nameID) => HasProperty(Shader.NameOf(nameID));

		public void SetFloat(string name, float value) => properties[name] = value;

		public void SetFloat(int nameID, float value) => SetFloat(Shader.NameOf(nameID), value);

		public float GetFloat(string name) => properties.TryGetValue(name, out object v) && v is float f ? f : 0f;

		public float GetFloat(int nameID) => GetFloat(Shader.NameOf(nameID));

		public void SetInt(string name, int value) => SetFloat(name, value);

		public void SetInt(int nameID, int value) => SetFloat(nameID, value);

		public int GetInt(string name) => (int)GetFloat(name);

		public int GetInt(int nameID) => (int)GetFloat(nameID);

		public void SetColor(string name, Color value) => properties[name] = value;

		public void SetColor(int nameID, Color value) => SetColor(Shader.NameOf(nameID), value);

		public Color GetColor(string name) => properties.TryGetValue(name, out object v) && v is Color c ? c : default(Color);

		public void SetVector(string name, Vector4 value) => properties[name] = value;

		public void SetVector(int nameID, Vector4 value) => SetVector(Shader.NameOf(nameID), value);

		public void SetTexture(string name, Texture value) => properties[name] = value;

		public void SetTexture(int nameID, Texture value) => SetTexture(Shader.NameOf(nameID), value);

		public Texture GetTexture(string name) => properties.TryGetValue(name, out object v) ? v as Texture : null;

		public void SetMatrix(string name, Matrix4x4 value) => properties[name] = value;

		public void EnableKeyword(string keyword) => keywords.Add(keyword);

		public void DisableKeyword(string keyword) => keywords.Remove(keyword);

		/// <summary>
		/// This always returns true and prepares nothing for drawing here, whereas Unity activates
		/// that shader pass for rendering.
		/// </summary>
		public bool SetPass(int pass) => true;

		public Texture GetTexture(int nameID) => GetTexture(Shader.NameOf(nameID));
	}
}
