// Stands in for the Unity engine: UnityEngine.Shader; shaders are known by name, property names by id.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		private static readonly Dictionary<string, int> propertyIds = new Dictionary<string, int>();
		private static readonly Dictionary<string, Vector4> globalVectors = new Dictionary<string, Vector4>();

		private Shader()
		{
		}

		/// <summary>
		/// Any name gives a new shader here, unlike Unity, which returns null for unknown names.
		/// </summary>
		public static Shader Find(string name) => new Shader { name = name };

		public static int PropertyToID(string name)
		{
			if (!propertyIds.TryGetValue(name, out int id))
			{
				id = propertyIds.Count + 1;
				propertyIds.Add(name, id);
			}
			return id;
		}

		internal static string NameOf(int id)
		{
			foreach (KeyValuePair<string, int> pair in propertyIds)
			{
				if (pair.Value == id)
				{
					return pair.Key;
				}
			}
			return "#" + id;
		}

		public static void SetGlobalVector(string name, Vector4 value) => globalVectors[name] = value;
	}
}
